// Stand-in for TextMesh Pro's texts: TMP_Text, TextMeshProUGUI and TextMeshPro keep their text, size and materials; no text is laid out.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected Material m_fontMaterial;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                if (m_text == value) return;
                m_text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public virtual Vector4 margin
        {
            get { return m_margin; }
            set { m_margin = value; }
        }

        public Material fontSharedMaterial
        {
            get { return m_sharedMaterial; }
            set
            {
                m_sharedMaterial = value;
                m_fontMaterial = null;
                SetMaterialDirty();
            }
        }

        /// <summary>The text's own material: a copy of the shared one, made on first use, or the one set.</summary>
        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null && m_sharedMaterial != null)
                {
                    m_fontMaterial = Instantiate(m_sharedMaterial);
                    m_sharedMaterial = m_fontMaterial;
                }
                return m_fontMaterial;
            }
            set
            {
                m_fontMaterial = value;
                m_sharedMaterial = value;
                SetMaterialDirty();
            }
        }

        /// <summary>Without font metrics no text is laid out, so none is found to overflow.</summary>
        public bool isTextOverflowing
        {
            get { return false; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
