/*
 * Builds a list of equip entries when type is 0, and of mission entries for any other type. Start
 * copies titles and conditions from MissionManager and has CreateElements make one child per
 * entry. The first Update then passes each child its number, texts and flags. SetEquip turns the
 * children's toggle states back into a bit mask in MissionManager.
 */
using UnityEngine;

public class TaskRoot : MonoBehaviour
{
    public int noSelect = 0;

    private int numTask;
    private string[] sTitle;
    private string[] sCondition;
    private string[] sETitle;
    private string[] sECondition;

    public int type = 0;
    private bool b1st = true;
    void Update()
    {
        MissionManager Mission = MonoBehaviourSingleton<MissionManager>.Instance;
        if (b1st == true)
        {
            if (type == 0)
            {
                Task[] task = this.GetComponentsInChildren<Task>();
                for (int i = 0; i < task.Length; ++i)
                {
                    // Children are matched to data by order, so child i shows equip i and gets
                    // number i + 1.
                    task[i].SetData(i + 1, sTitle[i], sCondition[i], Mission.equip[i].isClear, Mission.equip[i].isNew, Mission.IsEquip(i));
                }
            }
            else
            {
                TaskTitle[] task = this.GetComponentsInChildren<TaskTitle>();
                for (int i = 0; i < task.Length; ++i)
                {
                    task[i].SetData(i + 1, sTitle[i], sCondition[i], Mission.mission[i].isClear, Mission.mission[i].isNew);
                }
            }
            b1st = false;
        }
    }
    void Start()
    {
        MissionManager Mission = MonoBehaviourSingleton<MissionManager>.Instance;
        // The entry count comes from MissionManager, and it sets both the string arrays and the
        // number of children CreateElements makes.
        numTask = type == 0 ? Mission.numEquip : Mission.numMission;
        sTitle = new string[numTask];
        sCondition = new string[numTask];
        for (int i = 0; i < numTask; ++i)
        {
            if (type == 0)
            {
                sTitle[i] = Mission.equip[i].nameTitle;
                sCondition[i] = Mission.equip[i].sContent;
             }
            else
            {
                sTitle[i] = Mission.mission[i].nameTitle;
                sCondition[i] = Mission.mission[i].sContent;
            }
        }
        CreateElements createElements = this.GetComponent<CreateElements>();
        createElements.numElm = numTask;
        createElements.Create();
    }

    public void SetEquip()
    {
        Task[] task = this.GetComponentsInChildren<Task>();
        int equipFlag = 0;   
        for (int i = 0; i < task.Length; ++i)
        {
            if (task[i].GetComponent<UIToggle>().value)
                equipFlag |= (0x01 << i);
        }
        MonoBehaviourSingleton<MissionManager>.I.bEquipFlag = equipFlag;
    }

}
