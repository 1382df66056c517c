// Stand-in for the Unity engine (UnityEngine): the iOS and Monetization namespaces, imported and unused. Not the engine.
namespace UnityEngine.iOS { }
namespace UnityEngine.Monetization { }
