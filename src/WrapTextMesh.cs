/*
 * Word-wraps a TextMesh to TextWrapWidth world units. It adds words one at a time, measures the
 * rendered width after each word, and starts a new line when a word makes the line too wide.
 */
using UnityEngine;

public class WrapTextMesh : MonoBehaviour {

    public float TextWrapWidth = 5f;   
    

    public void WrapText(string msg = "")
    {
        
        TextMesh textmesh = GetComponent<TextMesh>();     
        // An empty msg keeps the current text and just wraps it again. A width of 0 returns before
        // any wrapping.
        if (msg != string.Empty)
        {
            textmesh.text = msg;
        }
        if (TextWrapWidth == 0.0)
            return;
        Transform transformTemp = textmesh.transform;  
        // The split is on single spaces only, so any existing line breaks stay inside the words.
        string[] Words = textmesh.text.ToString().Split(" "[0]);

        string NewString = string.Empty;
        string TestString = string.Empty;
        for (int i = 0; i < Words.Length; i++)
        {
            TestString = TestString + Words[i] + " ";
            textmesh.text = TestString;
            Quaternion TempRotation = transformTemp.rotation;
            // The rotation is cleared while measuring so that the x size of the bounds is the
            // unrotated text width, then restored.
            transformTemp.rotation = Quaternion.identity;
            float textWidth = GetComponent<Renderer>().bounds.size.x;
            transformTemp.rotation = TempRotation;
            if (textWidth > TextWrapWidth)
            {
                // The line measured next restarts at the overflowing word. A word that is wider
                // than the limit on its own still gets its own line.
                TestString = Words[i] + " ";
                if (NewString != string.Empty)
                {
                    NewString = NewString + "\n" + Words[i] + " ";
                }
                else
                {
                    NewString = NewString + Words[i] + " ";
                }
                continue;
            }
            NewString = NewString + Words[i] + " ";
        }

        textmesh.text = NewString;


    }

}
