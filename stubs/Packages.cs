// Stand-ins for the Unity packages the scripts use: TextMesh Pro, Cinemachine, the Input System (a
// device), HDRP's light data, SRP lens flares, VFX Graph, Odin, User Reporting and AuraToolkit's Log.
// Components hold their state; nothing is rendered. The empty types only let a using compile.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        private string _text = "";
        public UnityEvent<string> onValueChanged;

        public string text
        {
            get => _text;
            set
            {
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace Cinemachine
{
    public class CinemachineTargetGroup : MonoBehaviour
    {
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public List<Target> m_Targets;

        public void AddMember(Transform t, float weight, float radius) =>
            m_Targets.Add(new Target { target = t, weight = weight, radius = radius });
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>The value an action produced; the host makes one for each message it sends.</summary>
    public class InputValue
    {
        private readonly object _value;
        public InputValue(object value) => _value = value;
        public T Get<T>() where T : struct => (T)_value;
        public bool isPressed => _value is bool b ? b : Convert.ToSingle(_value) >= 0.5f;
    }

    public class Vector2Control
    {
        /// <summary>Where the pointer is; the host sets it.</summary>
        public Vector2 value;

        public Vector2 ReadValue() => value;
    }

    public class Pointer
    {
        public static Pointer current { get; } = new();
        public Vector2Control position { get; } = new();
    }

    public class InputActionMap
    {
        public string name { get; internal set; }
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionMap currentActionMap { get; } = new() { name = "Player" };
        /// <summary>
        /// Any name becomes the current map name here; the Input System looks the name up among its
        /// action maps and reports an error when none matches.
        /// </summary>
        public void SwitchCurrentActionMap(string mapNameOrId) => currentActionMap.name = mapNameOrId;
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public class HDAdditionalLightData : MonoBehaviour
    {
        public Color color;
    }
}

namespace UnityEngine.Rendering
{
    public class LensFlareComponentSRP : MonoBehaviour
    {
        public float intensity;
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new();
        public bool isPlaying { get; private set; }
        public void SetFloat(string name, float f) => _floats[name] = f;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Audio
{
    public class EmptyNamespaceAnchor
    {
    }
}

namespace Unity.VisualScripting
{
    public class EmptyNamespaceAnchor
    {
    }
}

namespace Sirenix.Utilities
{
    public class EmptyNamespaceAnchor
    {
    }
}

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}

namespace Unity.Cloud.UserReporting.Plugin
{
    public class UserReportingClient
    {
    }

    public static class UnityUserReporting
    {
        public static UserReportingClient CurrentClient { get; internal set; }
        public static void Configure() => CurrentClient = new UserReportingClient();
    }
}

namespace AuraToolkit
{
    public static class Log
    {
        public static void Warning(string message, bool enabled)
        {
            if (enabled) Debug.LogWarning(message);
        }

        public static void Error(string message) => Debug.LogError(message);
    }
}
