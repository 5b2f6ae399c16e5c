// Stand-in for TextMeshPro: only the text component CountdownTimerUI sets.
using UnityEngine;

namespace TMPro;

public class TextMeshProUGUI : Component
{
    public string text;
}
