/*
 * Three mission kinds, each built from a tab-separated content string. A tournament mission tracks
 * wins per class and character in a bit mask. A free-play mission clears on a matching class or
 * character. A count mission clears once a tally reaches its quota. Each SetClear or AddCount
 * returns true only on the call that first clears the mission, and sets isNew on that call. Once
 * cleared, later calls return false and change nothing. Tournament and count missions round-trip
 * their progress through ConvertToData and ConvertFromData, and Init zeroes it.
 */
using UnityEngine;

/// <summary>
/// トーナメントミッションスクリプト
/// </summary>
public class MissionTournament : MissionBehaviour
{
    // クリアフラグ
    private int maskClear;

    /// <summary>
    /// Bits earned so far, in the same layout as maskClear: bytes 0, 1 and 2 hold one character bit
    /// each for class index 0, 1 and 2. This is the value that gets saved.
    /// </summary>
    private int bClear;
    /// <summary>
    /// Set only when the class index is 3. In that case clearing needs any one earned bit in each
    /// of the three class bytes, instead of every mask bit.
    /// </summary>
    private bool unique;

    //-------------------------------------------------------
    //! @brief コンテンツ設定
    public override void SetContents(string content)
    {
        typeMission = MissionType.TOURNAMENT;
        
        // Content is class, a tab, then character. For "1\t2", if 2 is below CharaMax, tmp is 0x04
        // and maskClear becomes 0x04 << 8 = 0x400.
        int pos = content.IndexOf("\t");
        int idxClass = int.Parse(content.Substring(0, pos));
        content = content.Substring(pos+1);

        int idxChara = int.Parse(content);

        int tmp = 0;

        // A character outside 0..CharaMax-1 asks for the whole byte 255. That means all of its
        // bits, or in unique mode any one of them.
        if (idxChara >= 0 && idxChara < (int)GameDefine.CharaID.CharaMax)
            tmp = (0x01 << idxChara);
        else
            tmp = 255;

        // A class outside 0..2 copies the character byte into all three class bytes. For example,
        // character -1 with class 3 gives 0xFFFFFF with unique set.
        if (idxClass >= 0 && idxClass < 3)
            maskClear = tmp<<(8 * idxClass);
        else
        {
            for (int i = 0; i < 3; ++i)
                maskClear |= tmp<<(8 * i);

            unique = (idxClass == 3);
        }
    }

    //-------------------------------------------------------
    //! @brief クリア設定
    public bool SetClear(int idxClass, GameDefine.CharaID idxChara)
    {
        if (isClear)
            return false;

        // Only bits that belong to the mask are kept, so a win the mission does not ask for never
        // changes bClear.
        int tmp = maskClear & ((0x01 << (int)idxChara) << (8 * idxClass));
        bClear |= tmp;

        if (!unique)
        {
            // Because bClear only ever holds mask bits, the XOR is zero exactly when every
            // required bit has been earned.
            isClear = ((bClear ^ maskClear) == 0x00);
        }
        else
        {
            // Unique mode example: earning 0x01, then 0x200, then 0x40000 touches bytes 0, 1 and 2
            // in turn. The third call clears the mission.
            bool hasHitEveryClass = ((bClear & 0x000000ff) != 0x00);
            hasHitEveryClass = hasHitEveryClass && ((bClear & 0x0000ff00) != 0x00);
            hasHitEveryClass = hasHitEveryClass && ((bClear & 0x00ff0000) != 0x00);
            isClear = hasHitEveryClass;
        }

        isNew = isClear;

        return isClear;
    }

    //-------------------------------------------------------
    //! @brief データ変換
    public override int ConvertToData()
    {
        return bClear;
    }

    public override void ConvertFromData(int data)
    {
        bClear = data;
    }

    public override void Init()
    {
        base.Init();
        bClear = 0;
    }
}

/// <summary>
/// フリープレイスクリプト
/// </summary>
public class MissionFreePlay : MissionBehaviour
{
    private int idClass;
    private GameDefine.CharaID idChara;

    //-------------------------------------------------------
    //! @brief コンテンツ設定
    public override void SetContents(string content)
    {
        typeMission = MissionType.FREEPLAY;
        int pos = content.IndexOf("\t");
        idClass = int.Parse(content.Substring(0, pos));
        content = content.Substring(pos + 1);
        idChara = (GameDefine.CharaID)int.Parse(content);
    }

    public bool SetClear(int idxClass, GameDefine.CharaID idxChara)
    {
        if (isClear)
            return false;

        // Either a matching character or a matching class clears it; both do not need to match.
        isClear = ((idxChara == idChara) || (idxClass == idClass));
        isNew = isClear;
        return isClear;
    }
}

/// <summary>
/// カウントスクリプト
/// </summary>
public class MissionCount : MissionBehaviour
{
    private CountType typeCount;
    private int numNorma;
    private int numCount;

    //-------------------------------------------------------
    //! @brief コンテンツ設定
    public override void SetContents(string content)
    {
        typeMission = MissionType.COUNT;
        int pos = content.IndexOf("\t");
        typeCount = (CountType)int.Parse(content.Substring(0, pos));
        content = content.Substring(pos + 1);
        numNorma = int.Parse(content);
        numCount = 0;
    }

    //-------------------------------------------------------
    //! @brief カウント
    public bool AddCount(CountType idxCount, int value = 1)
    {
        // カウントタイプが不一致
        if (idxCount != typeCount)
            return false;
        
        // クリア判定完了済み
        if (isClear)
            return false;

        // ラリーモードではサーブ・スイング以外のカウントを破棄
        if ( idxCount != CountType.SERVE && idxCount != CountType.SWING && PLYENV.noMode == PLYENV.Mode.Rally)
            return false;
        
        // The value is added unchecked. With a quota of 10 and value 1, the tenth counted call
        // clears the mission and returns true.
        numCount += value;
        isClear = (numCount >= numNorma);
        isNew = isClear;
        
        return isClear;
    }

    //-------------------------------------------------------
    //! @brief データ変換
    public override int ConvertToData()
    {
        return numCount;
    }

    public override void ConvertFromData(int data)
    {
        numCount = data;
    }

    public override void Init()
    {
        base.Init();
        numCount = 0;
    }
}
