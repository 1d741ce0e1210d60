/*
 * Counts countFrom down by one every interval seconds, shows it in the TextMesh and colors it by
 * threshold. When it passes zero, it stops at 0 and sends commandToSend to objectToSendCommand if
 * both are set.
 */
using UnityEngine;

public class counter : MonoBehaviour
{
    private void Start()
    {
        this.txt = base.transform.GetComponent<TextMesh>();
    }

    private void Update()
    {
        if (!this.stopCount)
        {
            this.timer += Time.deltaTime;
        }
        // -1 is caught a frame after the decrement and before display, so it never shows; starting
        // from 5 with interval 1, the digits 5 to 0 appear and the message fires about six seconds
        // in.
        if (this.countFrom == -1)
        {
            this.countFrom = 0;
            this.stopCount = true;
            if (this.commandToSend.Length > 0 && this.objectToSendCommand != null)
            {
                this.objectToSendCommand.SendMessage(this.commandToSend, SendMessageOptions.DontRequireReceiver);
            }
        }
        this.txt.text = this.countFrom.ToString();
        if (this.timer >= this.interval)
        {
            this.countFrom--;
            this.timer = 0f;
        }
        // With the defaults warn 3 and critical 2, values 5 and 4 are normal, 3 is warn and 2 down
        // to 0 are critical.
        if (this.countFrom > this.warnCount && this.countFrom > this.criticalCount)
        {
            this.txt.color = this.normal;
        }
        if (this.countFrom <= this.warnCount && this.countFrom > this.criticalCount)
        {
            this.txt.color = this.warn;
        }
        if (this.countFrom < this.warnCount && this.countFrom <= this.criticalCount)
        {
            this.txt.color = this.critical;
        }
    }

    public int countFrom = 5;

    public float interval = 1f;

    public GameObject objectToSendCommand;

    public Color32 normal = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

    public Color32 warn = new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue);

    public Color32 critical = new Color32(byte.MaxValue, 0, 0, byte.MaxValue);

    public string commandToSend = string.Empty;

    public int warnCount = 3;

    public int criticalCount = 2;

    private TextMesh txt;

    private float timer;

    public bool stopCount;
}
