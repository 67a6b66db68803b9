// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro, written for this project: headless, not Unity.
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [field: SerializeField] public virtual string text { get; set; } = "";

        [field: SerializeField] public float fontSize { get; set; } = 36f;

        /// <summary>Sets the text to format with "{0}" replaced by the number (whole numbers without decimals).</summary>
        public void SetText(string format, float arg0)
        {
            string number = arg0.ToString(CultureInfo.InvariantCulture);
            text = (format ?? "").Replace("{0}", number);
        }
    }

    /// <summary>Text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>Text in the world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
