/*
 * Parses one JSON text asset into the ad network list, the ad settings with their placement
 * blocks, and typed game data lists. It keeps the parsed JSON so that GetAdProviderSettings and
 * GetGameDataList read it again on each call. Instance builds the single object on first use. Load
 * has to run before those two getters, since _config stays null until then. Each Load builds a
 * fresh network list and settings object rather than adding to the old ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The app's configuration from Resources/AppConfig.json: the ad networks with their keys, the ad settings and
/// the game data lists.
/// </summary>
public class AppConfigurator
{
    public class AdsConfiguration
    {
        public bool enabled;
        public List<AdManager.AdBlock> adBlockList = new List<AdManager.AdBlock>();
        public int timePassedFromLastAdBeforeShowing;
        public int numFailsBeforeNextProvider;
    }

    private static AppConfigurator _instance;

    private JObject _config;
    private List<AdProvider.AdNetwork> _adProviders = new List<AdProvider.AdNetwork>();
    private AdsConfiguration _adsSettings = new AdsConfiguration();

    public static AppConfigurator Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AppConfigurator();
            }

            return _instance;
        }
    }

    public List<AdProvider.AdNetwork> AdProviders { get { return _adProviders; } }
    public AdsConfiguration AdsSettings { get { return _adsSettings; } }

    public void Load()
    {
        _config = JObject.Parse(Resources.Load<TextAsset>("AppConfig").text);

        _adProviders = new List<AdProvider.AdNetwork>();
        foreach (JProperty network in ((JObject)_config["AdNetworks"]).Properties())
        {
            // Networks keep the order of their properties in the JSON; Enum.Parse as called here
            // is case-sensitive, so a name unlike any enum member throws.
            _adProviders.Add(ParseEnum<AdProvider.AdNetwork>(network.Name));
        }

        JToken ads = _config["AdsSettings"];
        _adsSettings = new AdsConfiguration();
        _adsSettings.enabled = (bool)ads["enabled"];
        _adsSettings.timePassedFromLastAdBeforeShowing = (int)ads["timePassedFromLastAdBeforeShowing"];
        _adsSettings.numFailsBeforeNextProvider = (int)ads["numFailsBeforeNextProvider"];

        foreach (JToken block in ads["adBlocks"])
        {
            AdManager.AdBlock adBlock = new AdManager.AdBlock(ParseEnum<AdManager.AdPlacement>((string)block["placement"]), (bool)block["enabled"]);
            foreach (JToken network in block["networks"])
            {
                // A missing or null extraParams becomes an empty string, but timeCount has to be
                // present, since a null token cannot be cast to int.
                adBlock.AddNetwork(ParseEnum<AdProvider.AdNetwork>((string)network["network"]), (int)network["timeCount"], (string)network["extraParams"] ?? "");
            }
            _adsSettings.adBlockList.Add(adBlock);
        }
    }

    /// <summary>
    /// The keys of one ad network, by name.
    /// </summary>
    public Hashtable GetAdProviderSettings(AdProvider.AdNetwork network)
    {
        Hashtable settings = new Hashtable();
        foreach (JProperty key in ((JObject)_config["AdNetworks"][network.ToString()]).Properties())
        {
            // Every value is read as a string, so a number in the JSON arrives as its text.
            settings[key.Name] = (string)key.Value;
        }
        return settings;
    }

    public List<T> GetGameDataList<T>(string key)
    {
        return _config["GameData"][key].ToObject<List<T>>();
    }

    private static T ParseEnum<T>(string value)
    {
        return (T)System.Enum.Parse(typeof(T), value);
    }
}
