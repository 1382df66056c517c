/*
 * Base class for every mission: it holds the clear and new flags, the title, content text and
 * type. Subclasses parse their own content string and can pack their progress into one int for
 * saving.
 */
using UnityEngine;

/// <summary>
/// ﾐｯｼｮﾝ基底ｸﾗｽ
/// </summary>
public abstract class MissionBehaviour
{
    public bool isClear = false;
    public bool isNew = false;
    public string nameTitle = string.Empty;
    public string sContent = string.Empty;
    public MissionType typeMission;

    //-------------------------------------------------------
    //! @brief コンテンツ設定
    public abstract void SetContents(string content);

    //-------------------------------------------------------
    //! @brief データ変換
    public virtual int ConvertToData() { return 0; }
    public virtual void ConvertFromData(int data) { }
    /// <summary>
    /// Resets only the two shared flags. Subclasses that override this call it first and then zero
    /// their own progress.
    /// </summary>
    public virtual void Init()
    {
        isClear = false;
        isNew = false;
    }
}
