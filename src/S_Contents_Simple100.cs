using UnityEngine;
using Unibill.Impl;

/// <summary>
/// Empty component with no fields or behaviour.
/// </summary>
public class S_Contents_Simple100 : MonoBehaviour
{
}
