/*
 * Loads level XML and episode prefabs from asset bundles in StreamingAssets, opening each bundle
 * on first use and keeping it in a field for later calls. The level loaders return the parsed
 * XDocument, or null when the bundle cannot be opened or has no "<levelName>.xml" asset.
 */
using System.Xml.Linq;
using UnityEngine;

public class AssetBundleLoader : Singleton<AssetBundleLoader>
{
    private AssetBundle levelBundle;
    private AssetBundle eventLevelBundle;
    private AssetBundle themeLevelBundle;

    private AssetBundle episodeContentBundle;

    public GameObject LoadEpisodeContent(string prefabName){
        if(episodeContentBundle == null)
            episodeContentBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/episode-content");
        // Assumes the bundle opened and holds "<prefabName>.prefab"; the "(Clone)" suffix is
        // removed so the instance keeps the prefab's name.
        var prefab =  GameObject.Instantiate(episodeContentBundle.LoadAsset<GameObject>(prefabName + ".prefab"));
        prefab.name = prefab.name.Replace("(Clone)", string.Empty);
        return prefab;
    }

    public XDocument LoadNormalLevel(string levelName)
    {
        if(levelBundle == null || levelBundle.name != "level-normal")
            levelBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/level-normal");

        if (levelBundle != null)
        {
            // Looks up "<levelName>.xml" inside the bundle; asset.ToString() supplies the XML text
            // that is parsed.
            TextAsset asset = (TextAsset) levelBundle.LoadAsset(levelName + ".xml", typeof(TextAsset));
            if (asset != null) 	//found xml file
                return XDocument.Parse(asset.ToString());
        }
        
        return null;
    }

    public XDocument LoadEventLevel(string levelName)
    {
        if(eventLevelBundle == null || eventLevelBundle.name != "level-event")
            eventLevelBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/level-event");

        if (eventLevelBundle != null)
        {
            TextAsset asset = (TextAsset)eventLevelBundle.LoadAsset(levelName + ".xml", typeof(TextAsset));
            if (asset != null)  //found xml file
                return XDocument.Parse(asset.ToString());
        }

        return null;
    }

    public XDocument LoadThemeLevel(string levelName)
    {
        if(themeLevelBundle == null || themeLevelBundle.name != "level-theme")
            themeLevelBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/level-theme");

        if (themeLevelBundle != null)
        {
            TextAsset asset = (TextAsset)themeLevelBundle.LoadAsset(levelName + ".xml", typeof(TextAsset));
            if (asset != null)  //found xml file
                return XDocument.Parse(asset.ToString());
        }

        return null;
    }
}
