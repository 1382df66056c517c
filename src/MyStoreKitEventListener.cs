/*
 * Empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.Monetization;

public class MyStoreKitEventListener : MonoBehaviour{
}
