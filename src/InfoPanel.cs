using UnityEngine;

/// <summary>
/// Class collects information which should be displayed on the screen
/// and displays it
/// </summary>
public class InfoPanel : MonoBehaviour
{
    #region simpleClass
    /// <summary>
    /// Simple data class
    /// </summary>
    public class TextSet
    {
        /// <summary>
        /// input string - output string in GUI
        /// </summary>
        public string[] text = new string[4];
    }
    #endregion
    #region Fields
    private Vector2 position = Vector2.zero;
    /// <summary>
    /// Starting sizes are read from Screen at construction and recomputed every frame in Update.
    /// </summary>
    private int height = Screen.height / 7;
    private int width = Screen.width / 6;
    private TextSet[] textSet = new TextSet[4];
    int textSize = Screen.height / 50;
    #endregion

    #region standard methods
    void Update() {
        if (height != Screen.height / 7)
            height = Screen.height / 7;
        // This compares against width/7 but assigns width/6, so the assignment runs on almost
        // every frame.
        if (width != Screen.width / 7)
            width = Screen.width / 6;
        if (textSize != Screen.height / 50)
            textSize = Screen.height / 50;
    }

    void Awake() {
        // Creates one TextSet per colour and fills each of its four lines with "0.00"; player
        // indices 0..3 map directly onto PlayerColor values.
        for (int i = 0; i < textSet.Length; ++i) {
            textSet[i] = new TextSet();
            for (int j = 0; j < textSet[i].text.Length; ++j) {
                SetText((PlayerColor)i, j, 0, string.Empty);
            }
        }
    }
    #endregion

    #region public methods

    /// <summary>
    /// sets info string on InfoPanel
    /// </summary>
    /// <param name="player">player identifier (color)</param>
    /// <param name="id">position of info string on panel</param>
    /// <param name="val">float number which will be displayed in one decimal format</param>
    /// <param name="info">string, which enriches the floating number</param>
    public void SetText(PlayerColor player, int id, float val, string info = "") {
        // Only the upper bound of id is checked against textSet.Length, which is 4, the same
        // length as each text array.
        if (id >= textSet.Length) {
            DebugLayer.SendLog("OutOfRange");
            return;
        }
        // Example: info "HP" with val 3.456 gives "HP 3.46"; an empty info gives just "3.46".
        textSet[(int)player].text[id] = (info == string.Empty ? string.Empty : info + " ") + val.ToString("F2");
    }
    /// <summary>
    /// sets info string on InfoPanel
    /// </summary>
    public void SetText(PlayerColor player, float val1, float val2, float val3, float val4)
    {
        SetText( player, 0, val1, string.Empty );
        SetText(player, 1, val2, string.Empty);
        SetText(player, 2, val3, string.Empty);
        SetText(player, 3, val4, string.Empty);
    }

    #endregion

    #region private methods
    private void OnGUI() {        
        GUIStyle box = new GUIStyle( GUI.skin.GetStyle( "Box" ) );
        box.fontSize = textSize;
        box.fontStyle = FontStyle.Bold;
        Rect rect;

        // The trailing position comments do not match the variable names; the boxes are placed
        // using the values themselves.
        Vector2 LT = new Vector2((Screen.width / 1.5f - width), (Screen.height - height)); // RT
        Vector2 RT = new Vector2((Screen.width / 3), (Screen.height - height)); // LT
        Vector2 LD = new Vector2((Screen.width / 3), 0); // RD
        Vector2 RD = new Vector2((Screen.width / 1.5f - width), 0); // LD

        rect = NewRect( box, TextAnchor.MiddleLeft, LT );
        GUI.Box( rect, GetContent( PlayerColor.Red ), box );

        rect = NewRect( box, TextAnchor.MiddleRight, RT );
        GUI.Box( rect, GetContent( PlayerColor.Blue ), box );

        rect = NewRect( box, TextAnchor.MiddleRight, LD );
        GUI.Box(rect, GetContent(PlayerColor.Green), box);

        rect = NewRect( box, TextAnchor.MiddleLeft, RD );
        GUI.Box( rect, GetContent( PlayerColor.Yellow ), box );
    }

    private Rect NewRect( GUIStyle gui, TextAnchor anchor, Vector2 position ) {
        // This mutates the shared style's alignment, so the style applies to the Box drawn right
        // after.
        gui.alignment = anchor;
        Rect rect = new Rect( position.x, position.y, width, height );
        return rect;
    }

    private string GetContent( PlayerColor player ) {
        if ( player == PlayerColor.NoPlayer )
        {
            return string.Empty;
        }
        TextSet set = textSet[ ( int ) player ];
        if ( set == null )
        {
            return string.Empty;
        }
        // The first line is the colour name, followed by the four stored lines.
        return player 
            + "\n" + set.text[0] 
            + "\n" + set.text[1] 
            + "\n" + set.text[2] 
            + "\n" + set.text[3];
    }
    #endregion
}
