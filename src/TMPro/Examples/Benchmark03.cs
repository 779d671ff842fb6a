/*
 * Spawns NumberOfNPC text objects at the origin when the scene starts, each an opaque yellow "@"
 * at size 96. It builds them with TextMeshPro when SpawnType is 0 and with the legacy TextMesh and
 * TheFont for any other value, so the two text systems can be compared under the same load.
 */
using UnityEngine;
using TMPro;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        /// <summary>
        /// Read only in the TextMesh branch, so it must be assigned whenever SpawnType is not 0.
        /// </summary>
        public Font TheFont;

        void Awake()
        {
        }

        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    var go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    var go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // The TextMesh renderer draws with the font's own material, which holds the
                    // glyph texture, so it is set together with the font.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
