// Stand-ins for outside packages the game names: Cinemachine virtual cameras (Follow and LookAt only),
// the A/B testing SDK (plain: Init answers Success on a later frame, experiments give the
// defaults they are asked with, or null for those a test marks missing, Track logs), and
// namespaces the scripts import but take nothing from.
using System;
using System.Collections.Generic;
using Stubs;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow, LookAt;
    }
}

namespace AbcSDKSpace
{
    public enum StatusCode { Success, Failed }
    public class AutoTrackConfig { public bool MgShow, MgHide, MgShare; }
    public class Config { public string GameId, ApiKey, UnitId; public AutoTrackConfig AutoTrack; }
    public class InitResult { public StatusCode statusCode; public string message; }

    public class Experiment
    {
        public readonly string name;
        public Experiment(string name) { this.name = name; }
        public string GetStringValue(string key, string defaultValue) => defaultValue;
        public int GetIntValue(string key, int defaultValue) => defaultValue;
        public override string ToString() => "Experiment " + name;
    }

    public static class ABetterChoiceAPI
    {
        public static void Init(Config config, Action<InitResult> callback)
        {
            bool answered = false;
            World.pending.Add(() =>
            {
                if (!answered) { answered = true; callback(new InitResult { statusCode = StatusCode.Success, message = "ok" }); }
                return true;
            });
        }
        /// <summary>Experiments not configured for this user: GetExperiment gives null for them. Empty unless a test names some.</summary>
        public static readonly HashSet<string> Missing = new HashSet<string>();
        public static Experiment GetExperiment(string name) => Missing.Contains(name) ? null : new Experiment(name);
        public static void Track(string eventName, Dictionary<string, string> properties) => Debug.Log("[ABetterChoice] track " + eventName);
    }
}

namespace Highlighters { internal static class Namespace { } }
namespace Cysharp.Threading.Tasks { internal static class Namespace { } }
namespace Unity.VisualScripting { internal static class Namespace { } }
namespace UnityEngine.UIElements { internal static class Namespace { } }
namespace UnityEngine.SocialPlatforms { internal static class Namespace { } }
