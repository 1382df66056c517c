/*
 * Shows the first value of five gauge objects and hides the rest; for example, value 3 shows three
 * and hides two.
 */
using UnityEngine;

public class StatusGauge : MonoBehaviour
{
    public GameObject[] goGauge = new GameObject[5];

    public void SetValue(int value)
    {
        for (int i = 0; i < 5; ++i)
            goGauge[i].SetActive(i < value);
    }
}
