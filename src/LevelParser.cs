/*
 * Loads every text asset under the SourceFolder resources path when enabled, reads a level number
 * from each file name, and builds a path to a numbered destination folder holding twenty levels
 * each.
 */
using UnityEngine;


public class LevelParser : MonoBehaviour
{
    TextAsset[] allFiles_source, allFiles_dest;


    void OnEnable()
    {
        allFiles_source = Resources.LoadAll<TextAsset>("SourceFolder");

        ParseAndSaveFiles();


    }
    string destpath = @"C:\Users\dev-user\Desktop\DestFolder";

    private void ParseAndSaveFiles()
    {
        int count = 0;
        foreach (TextAsset file in allFiles_source)
        {
            string sourceFileName = file.name;
            // The ID is the part after the first hyphen, cut at the first dot. For example,
            // "Level-45_SPL" gives "45_SPL", and the _SPL check below trims that to "45".
            string levelID = file.name.Split(new char[] { '.' })[0].Split(new char[] { '-' })[1];
            if (levelID.Contains("_SPL"))
            {
                levelID = levelID.Split(new char[] { '_' })[0];
            }

            // A level index of 0 means the ID did not give a usable number, so that file is
            // skipped.
            int levelIndex = ExtentionMenthods.TryParseInt(levelID, 0);
            if (levelIndex != 0)
            {
                count++;
                // Levels 1 to 20 map to folder 1 and 21 to 40 to folder 2. For example, 45 / 20 =
                // 2.25 rounds up to 3.
                int folderIndex = Mathf.CeilToInt(levelIndex / 20f);

                string folderName = (folderIndex) + string.Empty;
                string filepath = destpath + "\\" + folderName + "\\" + sourceFileName + ".xml";
            }
        }
    }
}
