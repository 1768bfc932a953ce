// Stand-in for Unity UI (UnityEngine.UI): components as plain state, only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract partial class MaskableGraphic : Graphic { }

    public partial class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] int m_FontSize = 14;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
    }

    public partial class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        [NonSerialized] Sprite m_OverrideSprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_OverrideSprite ?? m_Sprite; set => m_OverrideSprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public float preferredWidth => overrideSprite != null ? overrideSprite.rect.width : 0f;
        public float preferredHeight => overrideSprite != null ? overrideSprite.rect.height : 0f;
        public void SetNativeSize()
        {
            if (overrideSprite == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }
    }

    public partial class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
    }

    public partial class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public partial class Button : Selectable
    {
        [Serializable] public partial class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// Nothing in this stub invokes onClick, whereas Unity invokes it when an interactable
        /// button is clicked.
        /// </summary>
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public partial class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        /// <summary>
        /// Setting isOn only stores it: no onValueChanged fires and no toggle group is told, unlike
        /// Unity.
        /// </summary>
        public bool isOn { get => m_IsOn; set => m_IsOn = value; }
    }

    public partial class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        [NonSerialized] bool m_Focused;
        /// <summary>
        /// The text is stored without the validation, character limit and onValueChanged event that
        /// Unity's setter applies.
        /// </summary>
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public bool isFocused => m_Focused;
        /// <summary>
        /// Focus is set at once, whereas Unity activates the field on its next update.
        /// </summary>
        public void ActivateInputField() => m_Focused = true;
    }

    public partial class Dropdown : Selectable
    {
        [Serializable] public partial class OptionData { [SerializeField] string m_Text; public string text { get => m_Text; set => m_Text = value; } }
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        /// <summary>
        /// With no options the value becomes 0, where Unity keeps the old one while playing; with
        /// three options, setting 5 gives 2, and no onValueChanged fires.
        /// </summary>
        public int value { get => m_Value; set => m_Value = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1); }
    }

    public partial class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true;
        [NonSerialized] Vector2 m_Velocity, m_Normalized;
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        /// <summary>
        /// Only stores the clamped position; the content is not moved, as Unity's ScrollRect would
        /// move it.
        /// </summary>
        public Vector2 normalizedPosition { get => m_Normalized; set => m_Normalized = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => m_Normalized.x = Mathf.Clamp01(value); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => m_Normalized.y = Mathf.Clamp01(value); }
        public void StopMovement() => m_Velocity = Vector2.zero;
    }

    public abstract partial class LayoutGroup : UIBehaviour
    {
        /// <summary>
        /// The layout settings here and in the groups below are only stored; no children are
        /// arranged or sized the way Unity's layout groups do it.
        /// </summary>
        [SerializeField] RectOffset m_Padding = new RectOffset();
        [SerializeField] TextAnchor m_ChildAlignment;
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
    }
    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;
        [SerializeField] bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
        public bool childForceExpandWidth { get => m_ChildForceExpandWidth; set => m_ChildForceExpandWidth = value; }
        public bool childForceExpandHeight { get => m_ChildForceExpandHeight; set => m_ChildForceExpandHeight = value; }
    }
    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Constraint m_Constraint;
        [SerializeField] int m_ConstraintCount = 2;
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = value; }
    }
    public partial class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_PreferredWidth = -1f, m_PreferredHeight = -1f;
        public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
        public float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
    }
    public partial class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        [SerializeField] FitMode m_HorizontalFit, m_VerticalFit;
        public FitMode horizontalFit { get => m_HorizontalFit; set => m_HorizontalFit = value; }
        public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }
    }
    [RequireComponent(typeof(Canvas))]
    public partial class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] float m_MatchWidthOrHeight;
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }
    public abstract partial class BaseMeshEffect : UIBehaviour { }
    public partial class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
    }
    public partial class Outline : Shadow { }
}
namespace UnityEngine
{
    public partial class RectOffset { }
}
