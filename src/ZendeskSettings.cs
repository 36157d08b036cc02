using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class ZendeskSettings : ScriptableObject {
  public const string zendeskSettingsAssetName = "ZendeskSettings";
  public const string zendeskSettingsPath = "Zendesk/Resources";
  public const string zendeskSettingsAssetExtension = ".asset";

  static ZendeskSettings instance;

  [SerializeField]
  string token = "";
  [SerializeField]
  string agentEmail = "";
  [SerializeField]
  string requestUri = "";
  [SerializeField]
  string faqUrl = "";

  public static string Token {
    get {
      return Instance.token;
    }
    set {
      Instance.token = value;
    }
  }

  public static string AgentEmail {
    get {
      return Instance.agentEmail;
    }
    set {
      Instance.agentEmail = value;
    }
  }

  public static string RequestUri {
    get {
      return Instance.requestUri;
    }
    set {
      Instance.requestUri = value;
    }
  }

  public static string FaqUrl {
    get {
      return Instance.faqUrl;
    }
    set {
      Instance.faqUrl = value;
    }
  }

  public static void SetInstance(ZendeskSettings settings) {
    instance = settings;
  }

  public static ZendeskSettings Instance {
    get {
      if (ReferenceEquals(instance, null)) {
        instance = Resources.Load(zendeskSettingsAssetName) as ZendeskSettings;
        if (ReferenceEquals(instance, null)) {
          instance = CreateInstance<ZendeskSettings>();
        }
      }
      return instance;
    }
  }
}
