// Stand-in for Unity's UI: CanvasGroup and the UnityEngine.UI components Graphic, Text, Image, Selectable, Button, Toggle, Slider and InputField.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float alphaLevel = 1f;

        public float alpha
        {
            get => alphaLevel;
            set => alphaLevel = Mathf.Clamp01(value);
        }

        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        float fill = 1f;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// A plain property here, so setting it raises nothing; Unity's Toggle invokes
        /// onValueChanged when isOn changes.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        float min;
        float max = 1f;
        float current;

        public float minValue
        {
            get => min;
            set
            {
                min = value;
                current = Mathf.Clamp(current, min, max);
            }
        }

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                current = Mathf.Clamp(current, min, max);
            }
        }

        /// <summary>
        /// Setting value raises no event here, while Unity's Slider invokes onValueChanged.
        /// </summary>
        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, min, max);
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
