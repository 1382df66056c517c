/*
 * Debug harness for SoundManager. Z, X and C and the first button column play the shot, net and
 * bound effects. The second column plays court tunes on track 0 or stops all music, the third
 * plays two voices for each of characters 0 to 2, and the last button chains two system voices.
 */
using UnityEngine;

public class SoundTest : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            // Each press takes one pooled source; if every source is busy, nothing plays.
            SoundManager.Instance.PlaySE(SNDID.SE.SHOT);
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            SoundManager.Instance.PlaySE(SNDID.SE.NET);
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            SoundManager.Instance.PlaySE(SNDID.SE.BOUND);
        }
    }

    /// <summary>
    /// GUI.Button returns true only for the event that completes a click, so each click plays its
    /// sound once even though OnGUI runs several times a frame.
    /// </summary>
    void OnGUI()
    {

        if (GUI.Button(new Rect(50, 100, 100, 90), "Shot"))
        {
            SoundManager.Instance.PlaySE(SNDID.SE.SHOT);
        }
        if (GUI.Button(new Rect(50, 200, 100, 90), "Net"))
        {
            SoundManager.Instance.PlaySE(SNDID.SE.NET);
        }
        if (GUI.Button(new Rect(50, 300, 100, 90), "Bound"))
        {
            SoundManager.Instance.PlaySE(SNDID.SE.BOUND);
        }
        if (GUI.Button(new Rect(200, 100, 100, 90), "Play1"))
        {
            // Pressing the button for the tune already on track 0 does nothing, because PlayBGM
            // skips a clip that is already playing.
            SoundManager.Instance.PlayBGM(0,SNDID.BGM.COURT00);
        }
        if (GUI.Button(new Rect(200, 200, 100, 90), "Play2"))
        {
            SoundManager.Instance.PlayBGM(0,SNDID.BGM.COURT01);
        }
        if (GUI.Button(new Rect(200, 300, 100, 90), "Play3"))
        {
            SoundManager.Instance.PlayBGM(0,SNDID.BGM.COURT02);
        }
        if (GUI.Button(new Rect(200, 400, 100, 90), "Play4"))
        {
            SoundManager.Instance.PlayBGM(0,SNDID.BGM.COURT03);
        }
        if (GUI.Button(new Rect(200, 500, 100, 90), "Play5"))
        {
            SoundManager.Instance.PlayBGM(0,SNDID.BGM.COURT04);
        }
        if (GUI.Button(new Rect(200, 600, 100, 90), "Play6"))
        {
            SoundManager.Instance.PlayBGM(0,SNDID.BGM.COURT05);
        }
        if (GUI.Button(new Rect(200, 700, 100, 90), "Stop"))
        {
            // With the default fade time of zero, every track stops at once.
            SoundManager.Instance.StopAllBGM();
        }
        if (GUI.Button(new Rect(350, 100, 100, 90), "Voice1"))
        {
            SoundManager.Instance.PlayCharaVoice(0, SNDID.CHR_VOICE.SMASH);
        }
        if (GUI.Button(new Rect(350, 200, 100, 90), "Voice2"))
        {
            SoundManager.Instance.PlayCharaVoice(0,SNDID.CHR_VOICE.SPECIAL);
        }
        if (GUI.Button(new Rect(350, 300, 100, 90), "Voice3"))
        {
            // Character 1's clips start one block of CHR_VOICE.MAX after character 0's.
            SoundManager.Instance.PlayCharaVoice(1, SNDID.CHR_VOICE.SMASH);
        }
        if (GUI.Button(new Rect(350, 400, 100, 90), "Voice4"))
        {
            SoundManager.Instance.PlayCharaVoice(1,SNDID.CHR_VOICE.SPECIAL);
        }
        if (GUI.Button(new Rect(350, 500, 100, 90), "Voice5"))
        {
            SoundManager.Instance.PlayCharaVoice(2, SNDID.CHR_VOICE.SMASH);
        }
        if (GUI.Button(new Rect(350, 600, 100, 90), "Voice6"))
        {
            SoundManager.Instance.PlayCharaVoice(2,SNDID.CHR_VOICE.SPECIAL);
        }
        if (GUI.Button(new Rect(500, 100, 100, 90), "SysVoice1"))
        {
            SoundManager.Instance.PlaySyetemVoice(SNDID.SYS_VOICE.POINT_15_A );        
            // This voice waits for the first clip's length, so the two voices play in sequence
            // rather than over each other.
            SoundManager.Instance.PlaySyetemVoice(SNDID.SYS_VOICE.POINT_0_B, 1,SNDID.SYS_VOICE.POINT_15_A);
        }
   }
}
