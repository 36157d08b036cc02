// Stand-in for I2 Localization's Localize component, LocalizedString and LocalizationParamsManager.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>Shows its term's translation, with its parameters applied, in the text of a component on its object.</summary>
    public class Localize : MonoBehaviour
    {
        public string mTerm = "";

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize(true);
        }

        private void OnEnable()
        {
            OnLocalize();
        }

        /// <summary>A term with no translation leaves the text as it is; an inactive object is done when enabled.</summary>
        public void OnLocalize(bool Force = false)
        {
            if (!isActiveAndEnabled && !Force) return;
            string translation = LocalizationManager.GetTranslation(mTerm, true, 0, true, true, gameObject);
            if (translation == null) return;
            foreach (Component c in GetComponents<Component>())
            {
                if (c == this) continue;
                PropertyInfo text = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                if (text == null || text.PropertyType != typeof(string) || !text.CanWrite) continue;
                text.SetValue(c, translation);
                return;
            }
        }
    }

    /// <summary>A term that reads as its translation.</summary>
    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator LocalizedString(string term)
        {
            return new LocalizedString { mTerm = term };
        }

        public static implicit operator string(LocalizedString s)
        {
            return s.ToString();
        }

        public override string ToString()
        {
            return LocalizationManager.GetTranslation(mTerm, true, 0, true, true);
        }
    }

    /// <summary>Parameter values for the Localize components on its object ({[NAME]} in their translations).</summary>
    public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
    {
        private readonly Dictionary<string, string> _params = new Dictionary<string, string>();

        public string GetParameterValue(string Param)
        {
            return _params.TryGetValue(Param, out string value) ? value : null;
        }

        public void SetParameterValue(string Param, string Value, bool localize = true)
        {
            _params[Param] = Value;
            if (!localize) return;
            foreach (Localize l in GetComponents<Localize>()) l.OnLocalize(true);
        }
    }
}
