/*
 * Makes TextMeshPro text ripple. Each frame it regenerates the text mesh, moves every visible
 * character's quad vertically by a sine of time and character index, and writes the edited
 * vertices back to each submesh.
 */
using TMPro;
using UnityEngine;

public class WaveTextEffect : MonoBehaviour
{
    public float waveSpeed = 1f; 
    public float waveAmplitude = 5f; 
    public float letterSpacing = 0.1f; 

    private TMP_Text tmpText;

    private void Start()
    {
        if (tmpText == null)
        {
            tmpText = GetComponent<TMP_Text>();
        }
    }

    private void Update()
    {
        if (tmpText != null)
        {
            // Regenerating the mesh first restores the undisplaced vertices, so each frame's
            // offset replaces the last one instead of piling up.
            tmpText.ForceMeshUpdate();
            TMP_TextInfo textInfo = tmpText.textInfo;

            for (int i = 0; i < textInfo.characterCount; i++)
            {
                if (textInfo.characterInfo[i].isVisible)
                {
                    Vector3[] vertices = textInfo.meshInfo[textInfo.characterInfo[i].materialReferenceIndex].vertices;
                    int vertexIndex = textInfo.characterInfo[i].vertexIndex;
                    
                    
                    // letterSpacing is a phase step per character, not a distance. The offset
                    // stays within plus or minus waveAmplitude, which is -5 to 5 by default.
                    float offsetY = Mathf.Sin(Time.time * waveSpeed + i * letterSpacing) * waveAmplitude;

                    
                    vertices[vertexIndex].y += offsetY;
                    vertices[vertexIndex + 1].y += offsetY;
                    vertices[vertexIndex + 2].y += offsetY;
                    vertices[vertexIndex + 3].y += offsetY;
                }
            }

            // Characters with different materials sit in separate meshInfo entries, so each entry
            // is pushed to its own mesh.
            for (int i = 0; i < textInfo.meshInfo.Length; i++)
            {
                textInfo.meshInfo[i].mesh.vertices = textInfo.meshInfo[i].vertices;
                
                tmpText.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
            }
        }
    }
}
