using UnityEngine;

/// <summary>
/// The my-data dialog: the records the save keeps.
/// </summary>
public class MyData : MonoBehaviour
{
	public UILabel		labelPlayTime;
	public UILabel		labelMaxRally;
	public UILabel		labelMaxCombo;
	public UILabel		labelMaxSpeed;
	public UILabel[]	labelWin = new UILabel[3];		// 初級・中級・上級
	public UILabel[]	labelLose = new UILabel[3];
	public UILabel		labelGetScore;
	public UILabel		labelLostScore;
	public UILabel		labelPoint;

	void Start()
	{
		SaveLoad.SaveData data = SaveLoad.savedata;
		int time = data.totalPlayTime;	// 秒
		labelPlayTime.text = string.Format( "{0}:{1:D2}:{2:D2}", time / 3600, time / 60 % 60, time % 60 );
		labelMaxRally.text = data.numMaxRally.ToString();
		labelMaxCombo.text = data.numMaxCombo.ToString();
		labelMaxSpeed.text = data.numMaxSpeed.ToString() + "km/h";
		for( int i = 0; i < 3; i++ ){
			labelWin[i].text = data.totalWin[i].ToString();
			labelLose[i].text = data.totalLose[i].ToString();
		}
		labelGetScore.text = data.totalGetScore.ToString();
		labelLostScore.text = data.totalLostScore.ToString();
		labelPoint.text = data.numPoint.ToString() + "TP";
	}
}
