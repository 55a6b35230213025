// Stand-in for Unity's UI Text (UnityEngine.UI): a label; announces every text change to the host.
using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI label. Each assignment of text raises TextChanged so the host can show it.
    /// </summary>
    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;

        /// <summary>Raised after any Text's text is set (host API).</summary>
        public static event Action<Text> TextChanged;

        /// <summary>The shown string.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                TextChanged?.Invoke(this);
            }
        }
    }
}
