/*
 * Base binary reader for parameter assets. Load fills _Data and reads a 68-byte header: one count
 * followed by sixteen counts. Subclass Read methods then step the shared _Start cursor through the
 * records.
 */
using UnityEngine;
using System;

internal class ParameterLoader {
	protected class Header{
		public int 		prm_num;
		public int[] 	dat_num	= new int[16];
	}
	protected Header 	_Header = new Header();
	protected TextAsset _TextAsset;
	protected byte[] 	_Data;
	protected int 		_Start;
	
	public void Load(string path) {
		_TextAsset = Resources.Load(path) as TextAsset;
		_Data = _TextAsset.bytes;
		_Start = 0;
		LoadHeader();
	}
	private void LoadHeader() {
		_Header.prm_num = ByteToInt(_Data, ref _Start);
		// The sixteen header ints are read unconditionally, so the first record always starts at
		// byte 68.
		for(int i=0; i<16; ++i) _Header.dat_num[i] = ByteToInt(_Data, ref _Start);
	}
	public int ByteToInt(byte[] data, ref int start){
		// BitConverter uses the machine's byte order. The offset must leave four bytes, or it
		// throws.
		int value = BitConverter.ToInt32(data, start);
		start += sizeof(int);
		return value;
	}
	public float ByteToFloat(byte[] data, ref int start){
		float value = BitConverter.ToSingle(data, start);
		start += sizeof(float);
		return value;
	}
	public int GetParamNum(){ return _Header.prm_num; }
	/// <summary>
	/// prm_no must be between 0 and 15, the size of dat_num.
	/// </summary>
	public int GetDataNum(int prm_no = 0) { return _Header.dat_num[prm_no]; }
}
