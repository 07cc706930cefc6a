// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and TextMesh Pro:
// buttons really call their listeners, graphics keep their values, masks and stencil materials do the
// bookkeeping the game's Image1/Mask1 override; nothing is drawn and UI raycasts hit nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class BaseEventData { public BaseEventData(EventSystem es) { } }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem es) : base(es) { }
    }
    public struct RaycastResult { public GameObject gameObject; }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }

    /// <summary>UI raycasts hit nothing here: the host and tests press buttons by name instead.</summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem instance;
        public static EventSystem current
        {
            // Made on first use in this stub, unlike Unity, where current stays null until an
            // EventSystem is enabled in the scene.
            get => instance ??= new GameObject("EventSystem").AddComponent<EventSystem>();
            set => instance = value;
        }
        public void RaycastAll(PointerEventData data, List<RaycastResult> results) { }
        static EventSystem() => Stubs.Player.resets.Add(() => instance = null);
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public static class RectTransformUtility
    {
        /// <summary>Overlay canvases: one UI unit is one pixel, so a screen point is its own world point.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // The camera is ignored and the result is always true here, whereas Unity maps the
            // point through the camera for canvases that one renders.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z : 0f);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 local)
        {
            local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local);
            return rect.rect.Contains(local);
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : EventSystems.UIBehaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
        public virtual Material materialForRendering => GetModifiedMaterial(material ?? new Material());
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }

    /// <summary>Keeps the stencil state that Unity's masking works from; Image1 overrides GetModifiedMaterial.</summary>
    public class MaskableGraphic : Graphic
    {
        protected bool m_ShouldRecalculateStencil = true;
        protected int m_StencilValue;
        protected Material m_MaskMaterial;
        public bool maskable { get; set; } = true;
        public bool isMaskingGraphic { get; set; }
        public override Material GetModifiedMaterial(Material baseMaterial)
        {
            if (m_ShouldRecalculateStencil)
            {
                m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, MaskUtilities.FindRootSortOverrideCanvas(transform)) : 0;
                m_ShouldRecalculateStencil = false;
            }
            if (m_StencilValue > 0 && !isMaskingGraphic)
            {
                var m = StencilMaterial.Add(baseMaterial, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.Equal, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = m;
                return m;
            }
            return baseMaterial;
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic { public string text = ""; }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1f;
        float v;
        /// <summary>
        /// Setting value only clamps it in this stub, while Unity's Slider also invokes
        /// onValueChanged and rounds when wholeNumbers is set.
        /// </summary>
        public float value { get => v; set => v = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class Mask : EventSystems.UIBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }

    public class Shadow : EventSystems.UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
    }

    public static class MaskUtilities
    {
        /// <summary>The top canvas above t (no canvas here overrides sorting).</summary>
        public static Transform FindRootSortOverrideCanvas(Transform t)
        {
            Transform found = null;
            for (var p = t; p != null; p = p.parent)
            {
                var c = p.GetComponent<Canvas>();
                if (c == null || !c.enabled) continue;
                found = p;
            }
            return found;
        }
        /// <summary>Counts the active masks from t up to stopAfter: the depth of t in nested masks.</summary>
        public static int GetStencilDepth(Transform t, Transform stopAfter)
        {
            int depth = 0;
            if (t == stopAfter) return depth;
            for (var p = t.parent; p != null; p = p.parent)
            {
                var m = p.GetComponent<Mask>();
                if (m != null && m.isActiveAndEnabled) depth++;
                if (p == stopAfter) break;
            }
            return depth;
        }
    }

    /// <summary>Makes a copy of the base material with the stencil settings, as Unity's shared table does.</summary>
    public static class StencilMaterial
    {
        /// <summary>
        /// Each call makes a fresh material, and Remove releases nothing. Unity's StencilMaterial
        /// instead reuses one material for matching settings and counts references, destroying it
        /// when Remove brings the count to zero.
        /// </summary>
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction,
            ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            var m = new Material(baseMat) { name = "Stencil Id:" + stencilID + ", Op:" + operation + ", Comp:" + compareFunction };
            m.SetInt("_Stencil", stencilID);
            m.SetInt("_StencilOp", (int)operation);
            m.SetInt("_StencilComp", (int)compareFunction);
            m.SetInt("_StencilReadMask", readMask);
            m.SetInt("_StencilWriteMask", writeMask);
            m.SetInt("_ColorMask", (int)colorWriteMask);
            return m;
        }
        public static void Remove(Material m) { }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.MaskableGraphic { public string text = ""; }
}
