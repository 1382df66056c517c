/*
 * Static store for all persisted data: the SaveData progress struct, Settings, Config and a small
 * Flags struct. The first three are turned into raw bytes by Marshal using their sequential
 * layout, then stored in PlayerPrefs as Base64 strings; Flags is stored as JSON. The static
 * constructor fills in defaults. Load reads everything back when the SaveCheck key exists;
 * otherwise Init wipes PlayerPrefs, restores defaults, rebuilds mission data and saves. The
 * remaining methods add to counters, set release bits, record bests and test single bits in the
 * release and new masks.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using LitJson;

/// <summary>
/// セーブロードモジュール 
/// </summary>
public static class SaveLoad
{
    //-------------------------------------------------
    //! @brief ゲームセーブデータ
    //-------------------------------------------------
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SaveData
    {
        /// <summary>
        /// Bit i set means character i is released. CheckRelease sets it and IsCharaRelease tests
        /// it.
        /// </summary>
        public int byCharaRelease;

        /// <summary>
        /// Bit i marks character i as newly released; it is set together with its release bit.
        /// </summary>
        public int byCharaNew;

		/// <summary>
		/// Court release bits. UpdateCourt sets one by the current month, and CheckRelease sets
		/// others by points.
		/// </summary>
		public int byCourtRelease;

        public int byCourtNew;

        public int byCostumeRelease;

        public int byCostumeNew;

        /// <summary>
        /// The point total compared against each unlock threshold in CheckRelease.
        /// </summary>
        public int numPoint;

        /// <summary>
        /// Per-mission progress ints from ConvertToData, marshalled as a fixed block of 100
        /// entries. The same applies to the clear and new arrays that follow.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public int[] sMissionData;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public bool[] bMissionClear;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public bool[] bMissionNew;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public bool[] bEquipClear;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public bool[] bEquipNew;

        public int byEquip;

        public int totalPlayTime;

        public int numMaxRally;

        public int numMaxCombo;

        public int numMaxSpeed;

        /// <summary>
        /// Win counts per class index 0..2. totalLose uses the same indexing, and SetSaveData picks
        /// the slot by its Class argument.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] totalWin;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public int[] totalLose;

        public int totalGetScore;

        public int totalLostScore;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] totalUseChara;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] totalUseCourt;

        /// <summary>
        /// Contents bits set through SetContentsRelease. Only bits 0..31 are reachable, because the
        /// bit number is masked with 0x1f.
        /// </summary>
        public int byContentsRelease;
        public int byContentsBuy;

        public int numClearAnnounce;  //!< クリア済みのアナウンス数
        public int bDialog;           //!< ダイアログでまだ見ていないもの
        public bool isNewMainSp;         //!< メインメニュー：Specialの新着
        public bool isNewMainRec;        //!< メインメニュー：Recordの新着
        public bool isNewMainMis;        //!< メインメニュー：Missionの新着

        //-------------------------------------------------
        //! @brief 構造体バイナリコンバート
        //-------------------------------------------------
        public byte[] ToBytes()
        {
            // Copies the struct into an unmanaged block using its sequential layout, then out into
            // a byte array of exactly Marshal.SizeOf bytes. The fixed-size array attributes keep
            // that size the same on every call.
            int size = Marshal.SizeOf(this);
            System.IntPtr ptr = Marshal.AllocHGlobal(size);
            byte[] b = new byte[size];
            // false is passed because the freshly allocated block holds no earlier structure whose
            // contents would need releasing first.
            Marshal.StructureToPtr(this, ptr, false);
            Marshal.Copy(ptr, b, 0, size);
            Marshal.FreeHGlobal(ptr);
            return b;
        }

        //-------------------------------------------------
        //! @brief バイナリから構造体へコンバート
        //-------------------------------------------------
        public void FromBytes(byte[] bytes)
        {
            // Rebuilds a struct from the bytes and assigns it over this value. Since the struct is
            // a value type, the call must be made on the static field itself, as Load does, for
            // the result to stick.
            System.IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, ptr, bytes.Length);
            this = (SaveData)Marshal.PtrToStructure(ptr, typeof(SaveData));
            Marshal.FreeHGlobal(ptr);
        }
    }

    /// <summary>
    /// The single shared progress record, read and modified in place by the scenes and by
    /// MissionManager.
    /// </summary>
    public static SaveData savedata;

    //-------------------------------------------------
    //! @brief ゲーム設定情報　※eraseされるので別で保存
    //-------------------------------------------------
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct Settings
    {
        /// <summary>
        /// CPU strength. The quick match handlers copy it into PLYENV.settingClass.
        /// </summary>
        public int noCPUStrength;
        public int noGame;
        public int noWinSet;

        //-------------------------------------------------
        //! @brief 構造体バイナリコンバート
        //-------------------------------------------------
        public byte[] ToBytes()
        {
            int size = Marshal.SizeOf(this);
            System.IntPtr ptr = Marshal.AllocHGlobal(size);
            byte[] b = new byte[size];
            Marshal.StructureToPtr(this, ptr, false);
            Marshal.Copy(ptr, b, 0, size);
            Marshal.FreeHGlobal(ptr);
            return b;
        }

        //-------------------------------------------------
        //! @brief バイナリから構造体へコンバート
        //-------------------------------------------------
        public void FromBytes(byte[] bytes)
        {
            System.IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, ptr, bytes.Length);
            this = (Settings)Marshal.PtrToStructure(ptr, typeof(Settings));
            Marshal.FreeHGlobal(ptr);
        }
    }

    public static Settings settings;


    //-------------------------------------------------
    //! @brief ゲームコンフィグ　※eraseされるので別で保存
    //-------------------------------------------------
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct Config
    {
        public bool isMute;
        //-------------------------------------------------
        //! @brief 構造体バイナリコンバート
        //-------------------------------------------------
        public byte[] ToBytes()
        {
            int size = Marshal.SizeOf(this);
            System.IntPtr ptr = Marshal.AllocHGlobal(size);
            byte[] b = new byte[size];
            Marshal.StructureToPtr(this, ptr, false);
            Marshal.Copy(ptr, b, 0, size);
            Marshal.FreeHGlobal(ptr);
            return b;
        }

        //-------------------------------------------------
        //! @brief バイナリから構造体へコンバート
        //-------------------------------------------------
        public void FromBytes(byte[] bytes)
        {
            System.IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, ptr, bytes.Length);
            this = (Config)Marshal.PtrToStructure(ptr, typeof(Config));
            Marshal.FreeHGlobal(ptr);
        }
    }
    public static Config config;

    /// <summary>
    /// Saved as JSON rather than raw bytes. Load keeps the current values when the stored string is
    /// empty.
    /// </summary>
    public struct Flags
    {
        public bool isNewSousa;
    }
    public static Flags flags;

    //-------------------------------------------------
    //! @brief コンストラクタ
    //-------------------------------------------------
    static SaveLoad()
    {
        // Runs before SaveLoad is first used, so every field holds defaults even when Load finds
        // no save.
        savedata = new SaveData();
        settings = new Settings();
        config = new Config();
        flags = new Flags();
        init0();
    }

    //-------------------------------------------------
    //! @brief 初期化サブルーチン
    //-------------------------------------------------
    private static void init0()
    {

        // セーブデータの内容を設定

        savedata.byCharaRelease = 17;
        savedata.byCourtRelease = 3;
        savedata.byCostumeRelease = 0;
        savedata.byCharaNew = 0;
        savedata.byCourtNew = 0;
        savedata.byCostumeNew = 0;


        savedata.numPoint = 0;

        savedata.totalPlayTime = 0;

        savedata.numMaxRally = 0;

        savedata.numMaxCombo = 0;

        savedata.numMaxSpeed = 0;

        // Arrays are allocated here because a default struct leaves them null, and SetSaveData
        // increments their elements directly.
        savedata.totalWin = new int[3];

        savedata.totalLose = new int[3];

        savedata.totalUseChara = new int[(int)GameDefine.CharaID.CharaMax];

        savedata.totalUseCourt = new int[(int)GameDefine.CourtID.CourtMax];

        savedata.byContentsRelease = 0;
        savedata.byContentsBuy = 0;

        savedata.totalGetScore = 0;

        savedata.totalLostScore = 0;

        savedata.numClearAnnounce = 0;

        savedata.bDialog = 0;

        savedata.isNewMainSp = false;
        savedata.isNewMainRec = false;
        savedata.isNewMainMis = false;
        // セッティングを設定
        settings.noCPUStrength = 0;  // 初心者クラス
        settings.noGame = 2;
        settings.noWinSet = 1;

        // コンフィグの初期化
        config.isMute = false;

        // Starts true, so the matching badge shows until a handler that opens the play help dialog
        // clears it.
        flags.isNewSousa = true;
    }

    //-------------------------------------------------
    //! @brief セーブ
    //-------------------------------------------------
    public static void Save()
    {
        //セーブするときのみ１が入る
        PlayerPrefs.SetInt("SaveCheck", 1);

        // Every Save writes all four keys. SaveCheck, set just before, is what Load uses to decide
        // whether these keys can be read.
        PlayerPrefs.SetString("SaveData", System.Convert.ToBase64String(savedata.ToBytes()));

        PlayerPrefs.SetString("Config", System.Convert.ToBase64String(config.ToBytes()));

        PlayerPrefs.SetString("Settings", System.Convert.ToBase64String(settings.ToBytes()));

        PlayerPrefs.SetString("Flags", JsonMapper.ToJson(flags));


    }

    //-------------------------------------------------
    //! @brief ロード
    //-------------------------------------------------
    public static void Load()
    {
        // With no SaveCheck key, as on first launch or after DeleteAll, Init resets and saves
        // instead of reading.
        if (!PlayerPrefs.HasKey("SaveCheck"))
        {
            Init();
            return;
        }

        // The stored bytes must come from the same SaveData layout, because PtrToStructure reads
        // as many bytes as the current struct needs.
        savedata.FromBytes(System.Convert.FromBase64String(PlayerPrefs.GetString("SaveData")));

        config.FromBytes(System.Convert.FromBase64String(PlayerPrefs.GetString("Config")));

        settings.FromBytes(System.Convert.FromBase64String(PlayerPrefs.GetString("Settings")));

        string wk = PlayerPrefs.GetString("Flags");
        // GetString returns an empty string for a missing key, so a save with no Flags key keeps
        // the flags already in memory.
        if (wk != string.Empty)
        {
            flags = JsonMapper.ToObject<Flags>(wk);
        }
     }

    //--------------------------------------------------------
    //! @brief 初期化
    public static void Init()
    {
        // DeleteAll also erases the Config and Settings keys; init0 then resets those structs too.
        PlayerPrefs.DeleteAll();

        init0();

		//コートデータの更新
        UpdateCourt();

        //ミッションデータ保存
        MonoBehaviourSingleton<MissionManager>.Instance.Init();
        // Missions are reset and copied into savedata before Save, so the mission arrays written
        // out match the fresh missions.
        MonoBehaviourSingleton<MissionManager>.Instance.ToSaveData();

        Save();
    }

   //--------------------------------------------------------
    //! @brief コンテンツ解放・ロック
    public static void SetContentsRelease(int bitnum, int flag)
    {
        // bitnum is masked to 0..31, so bitnum 33 touches bit 1. A flag of 1 sets the bit, and any
        // other value clears it.
        if (flag == 1)
            savedata.byContentsRelease |= (0x01 << (0x1f & bitnum));
        else
            savedata.byContentsRelease &= ~(0x01 << (0x1f & bitnum));
    }

    /// <summary>
    /// Releases the court listed for the current local month. In March, Month is 3 and
    /// monthRelease[2] gives the bit. The bit stays set afterwards, since nothing here clears it.
    /// </summary>
    public static void UpdateCourt()
    {
        //(1+月)-1
        int month = System.DateTime.Now.Month;

		int bit = DT_Court.monthRelease[month - 1];

		//コートの解放
        savedata.byCourtRelease |= 0x01 << bit;

		//コンテンツの解放
        SetContentsRelease(DT_Contents.CourtToContens[bit], 1);
    }
    //--------------------------------------------------------
    //! @brief デバッグ用初期化
    public static void DebugInit()
    {
        PlayerPrefs.DeleteAll();

        // After wiping storage, it forces the court and contents bits and a large point total. It
        // then marks every mission cleared and new, resets settings and saves.
        savedata.byCourtRelease = 1023;     // すべてのビットを立てる
        savedata.byContentsRelease = 262143;    // すべてのビットを立てる
        savedata.numPoint = 100000;

        // セーブデータの保存
        MonoBehaviourSingleton<MissionManager>.Instance.ToSaveData();
        // ToSaveData runs first. The loop then overrides the clear and new flags, and FromSaveData
        // pushes them back into the missions.
        for ( int i = 0; i < MonoBehaviourSingleton<MissionManager>.Instance.numMission; ++i )
        {
            savedata.bMissionClear[i]   = true;
            savedata.bMissionNew[i]     = true;
        }
        // セーブデータの反映
        MonoBehaviourSingleton<MissionManager>.Instance.FromSaveData();

        // セッティングを設定
        settings.noCPUStrength = 0;  // 初心者クラス
        settings.noGame = 2;
        settings.noWinSet = 1;
        Save();
    }


    /// <summary>
    /// Marks every mission cleared and new except index 2 and the last one, then reloads the
    /// missions from savedata and saves.
    /// </summary>
    public static void debugMisssion98()
    {
        for (int i = 0; i < MonoBehaviourSingleton<MissionManager>.Instance.numMission - 1; ++i)
        {
            savedata.bMissionClear[i] = !(i == 2);
            savedata.bMissionNew[i] = !(i == 2);
        }
        savedata.bMissionClear[MonoBehaviourSingleton<MissionManager>.I.numMission - 1] = false;
        savedata.bMissionNew[MonoBehaviourSingleton<MissionManager>.I.numMission - 1] = false;

        // セーブデータの反映
        MonoBehaviourSingleton<MissionManager>.Instance.FromSaveData();
        Save();
    }

    //-------------------------------------------------
    //! @brief 総スコアの変更
    //-------------------------------------------------
    public static void AddTotalScore(int addGet, int addLost)
    {
        savedata.totalGetScore += addGet;
        savedata.totalLostScore += addLost;
    }

    /// <summary>
    /// Records one finished match. Rally matches add no win or loss. Each best that is beaten is
    /// replaced and raises the record badge. The use counts for the player-one character and the
    /// court each go up by one. Class indexes totalWin and totalLose, so it must be 0..2.
    /// </summary>
    public static void SetSaveData(PLYENV.Mode idxMode, int Class, int maxCombo, int maxRally, int maxSpeed, bool isWin, GameDefine.CharaID idxChara_1p, GameDefine.CourtID idxCourt)
    {
        // 勝利数記録
        if (idxMode != PLYENV.Mode.Rally) // ラリー以外
        {
            if (isWin)
                savedata.totalWin[Class]++;
            else
                savedata.totalLose[Class]++;
        }

        // 記録更新チェック
        bool bNew = false;
        if (maxCombo > savedata.numMaxCombo) // 最大コンボ数の更新チェック
        {
            savedata.numMaxCombo = maxCombo;
            bNew = true;
        }
        if (maxRally > savedata.numMaxRally) // 最大ラリー数の更新チェック
        {
            savedata.numMaxRally = maxRally;
            bNew = true;
        }
        if (maxSpeed > savedata.numMaxSpeed) // 最高球速
        {
            savedata.numMaxSpeed = maxSpeed;
            bNew = true;
        }
        // The OR keeps a badge raised by an earlier match until the record dialog clears it.
        savedata.isNewMainRec = savedata.isNewMainRec || bNew;

        // 使用キャラ数
        savedata.totalUseChara[(int)idxChara_1p]++;

        // 使用コート数
        savedata.totalUseCourt[(int)idxCourt]++;
    }

    //-------------------------------------------------
    //! @brief 解放フラグか？
    //-------------------------------------------------
    public static bool IsCharaRelease(GameDefine.CharaID idx)
    {
        // Each of these tests reads one bit of its mask; for example, idx 2 checks 0x04.
        return ((savedata.byCharaRelease & (0x01 << (int)idx)) != 0x00);
    }

    public static bool IsCourtRelease(GameDefine.CourtID idx)
    {
        return ((savedata.byCourtRelease & (0x01 << (int)idx)) != 0x00);
    }

    public static bool IsCostumeRelease(int idx)
    {
        return ((savedata.byCostumeRelease & (0x01 << idx)) != 0x00);
    }

    //-------------------------------------------------
    //! @brief NEWフラグか？
    //-------------------------------------------------
    public static bool IsCharaNew(GameDefine.CharaID idx)
    {
        return ((savedata.byCharaNew & (0x01 << (int)idx)) != 0x00);
    }

    public static bool IsCourtNew(GameDefine.CourtID idx)
    {
        return ((savedata.byCourtNew & (0x01 << (int)idx)) != 0x00);
    }

    public static bool IsCostumeNew(int idx)
    {
        return ((savedata.byCostumeNew & (0x01 << idx)) != 0x00);
    }

    public static bool IsContentsBuy(int idx)
    {
        return ((savedata.byContentsBuy & (0x01 << (int)idx)) != 0x00);
    }

}
