/*
 * Keeps one shared LevelReader per scene and adds a highlight overlay to jelly objects; any later
 * copy destroys its own GameObject during Awake.
 */
using UnityEngine;
using System.Xml.XPath;
using System.Collections.Generic;
using LannoLin.Controllers;


public partial class LevelReader : MonoBehaviour
{
    public static LevelReader instance;
    private List<int> candy1 = new List<int>();
    private List<int> candy2 = new List<int>();
    private List<int> candy3 = new List<int>();
    private List<int> candy4 = new List<int>();
    private List<int> candy5 = new List<int>();
    private List<int> candy6 = new List<int>();
    private List<int> candy7 = new List<int>();
    private int[] RandomCandySeed;
    private List<int> sameCandy = new List<int>();

    private int index = -1;
    private bool continueLoop = true;

    /// <summary>
    /// The first instance to wake becomes the shared instance; a later one destroys its whole
    /// GameObject, not just this component.
    /// </summary>
    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
            return;

        }

    }

    void displaydustbinContainer(int i1, bool flag = false, string orderCounts = "")
    {



    }

    List<BlockManager> teleportObjectsPair = new List<BlockManager>();


    void SetJellyHighlightAnimation(GameObject parentObject)
    {
        GameObject ice_ = StackManager.instance.SpawnPrefabFromResources("Gameplay/ice-highlight", true);
        // Passing false keeps the local transform, so the values set below are relative to the
        // parent.
        ice_.transform.SetParent(parentObject.transform, false);
        // A small negative z offset separates the overlay from the parent's surface in depth.
        ice_.transform.localPosition = new Vector3(0, 0, -0.01f);
        ice_.transform.localScale = Vector3.one;
        ice_.name = "highlight";
        parentObject.AddComponent<highlight_jelly>();
    }





}
