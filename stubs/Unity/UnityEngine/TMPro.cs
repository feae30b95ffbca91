// Stand-in for TextMesh Pro: texts with a mesh of one quad per character, and the input field.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        /// <summary>Stand-in only: the mesh last handed to UpdateGeometry, as it is shown.</summary>
        public Mesh shownMesh { get; private set; }

        /// <summary>Lays the text out again: one four-vertex quad per character, 10 units wide and 20 high.</summary>
        public void ForceMeshUpdate()
        {
            int count = text.Length;
            TMP_MeshInfo mesh = new TMP_MeshInfo { vertices = new Vector3[count * 4], mesh = new Mesh() };
            textInfo.characterCount = count;
            textInfo.characterInfo = new TMP_CharacterInfo[count];
            for (int i = 0; i < count; i++)
            {
                textInfo.characterInfo[i] = new TMP_CharacterInfo { isVisible = !char.IsWhiteSpace(text[i]), vertexIndex = i * 4 };
                mesh.vertices[i * 4] = new Vector3(i * 10, 0, 0);
                mesh.vertices[i * 4 + 1] = new Vector3(i * 10, 20, 0);
                mesh.vertices[i * 4 + 2] = new Vector3(i * 10 + 10, 20, 0);
                mesh.vertices[i * 4 + 3] = new Vector3(i * 10 + 10, 0, 0);
            }
            textInfo.meshInfo = new[] { mesh };
        }

        public void UpdateGeometry(Mesh mesh, int index)
        {
            shownMesh = mesh;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_MeshInfo
    {
        public Vector3[] vertices;
        public Mesh mesh;
    }
}
