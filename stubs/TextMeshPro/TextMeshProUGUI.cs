// Stands in for TextMesh Pro (TMPro): the UI text component.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}
