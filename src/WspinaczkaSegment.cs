/*
 * Drives one scrolling segment that holds four blocks, one slot per player index 0–3, which slide
 * between a shown and a hidden local position. Awake copies entries of p1–p4 into lewo and prawo
 * and finds the shared WspinaczkaGameControl; the code reads or writes its failAll, end,
 * currentSpeed, kierunek, state and stoneSound. GenerateColor picks a side by toggling
 * game.kierunek, makes that side's child blocks current and textures them at random. Show1, Hide,
 * Glow and Fail then set per-slot flags and textures, which Update animates every frame. Clean
 * returns every slot to its starting state so the segment can be generated again.
 */
using System;
using UnityEngine;

public class WspinaczkaSegment : LorraTix
{
    /// <summary>
    /// Runs the base Awake first, then maps slot i to element 0 of p(i+1) for lewo and element 1
    /// for prawo, so each of p1–p4 needs at least two entries or an IndexOutOfRangeException is
    /// thrown.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // FindObjectOfType returns the first active WspinaczkaGameControl in the scene, and
        // Update, GenerateColor, both Glow methods and Show1 all dereference game, so one must
        // exist when Awake runs.
        this.game = (WspinaczkaGameControl)UnityEngine.Object.FindObjectOfType(typeof(WspinaczkaGameControl));
        this.lewo[0] = this.p1[0];
        this.lewo[1] = this.p2[0];
        this.lewo[2] = this.p3[0];
        this.lewo[3] = this.p4[0];

        this.prawo[0] = this.p1[1];
        this.prawo[1] = this.p2[1];
        this.prawo[2] = this.p3[1];
        this.prawo[3] = this.p4[1];
    }

    /// <summary>
    /// Each frame works in three stages: it resolves winners and failures per slot, scrolls the
    /// segment, then eases blocks toward their shown or hidden positions. The first stage runs
    /// before the pause check, so it still acts while the game is paused or not yet started.
    /// </summary>
    private void Update()
    {
        // setter[i] latches once a slot has been glowed or failed, so neither GlowSpecial nor Fail
        // repeats for that slot until Clean clears the latch.
        for (int i = 0; i < 4; i++)
        {
            Player player = PlayerManager.GetPlayerByColor((PlayerColor)i);
            // Once the game has ended, a diamonds winner whose color has no glow yet gets the
            // special glow, whether or not failAll is set for that color.
            if (PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, (PlayerColor)i) && !this.game.failAll[(int)player.Color] && this.game.end && this.glowBtn[(int)player.Color] == null)
            {
                this.GlowSpecial((int)player.Color);
                this.setter[i] = true;
            }
            else if (PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, (PlayerColor)i) && this.game.failAll[(int)player.Color] && this.game.end && this.glowBtn[(int)player.Color] == null)
            {
                this.GlowSpecial((int)player.Color);
                this.setter[i] = true;
            }
            // A slot that is not yet latched fails when failAll marks it, or otherwise as soon as
            // the game ends; a winner latched above is skipped.
            if (!this.setter[i])
            {
                if (this.game.failAll[i])
                {
                    this.Fail(i);
                    this.setter[i] = true;
                }
                else if (this.game.end)
                {
                    this.Fail(i);
                    this.setter[i] = true;
                }
            }
        }
        // Scrolling and the block animation below stop while the game is paused or the minigame
        // has not started.
        if (GameManager.IsPaused() || !GameManager.IsMiniGameStarted())
        {
            return;
        }
        // Moves the segment down in world units by currentSpeed per second; for example, a speed
        // of 2 at 60 fps lowers it by about 0.033 per frame.
        base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y - this.game.currentSpeed * Time.deltaTime, base.transform.position.z);
        // After the end, only the end-of-game slide runs and the method returns, so show and hide
        // easing and the stone sounds stop.
        if (this.game.end)
        {
            if (this.generated)
            {
                // When every player shares first place, all existing blocks slide to the shown
                // position; otherwise only blocks carrying a glow do, and other blocks stay where
                // they are.
                if (PlayerManager.AreAllPlayersOnFirstPlace())
                {
                    Vector3 target = new Vector3(-0.515f, 0f, 0.078f);
                    // A Lerp with t = 3 × deltaTime covers a fixed fraction of the remaining
                    // distance each frame (5% at 60 fps), so blocks ease in rather than arrive at
                    // a set time.
                    float step = Time.deltaTime * 3f;
                    for (int j = 0; j < 4; j++)
                    {
                        GameObject block = this.current[j];
                        if (block != null)
                        {
                            Vector3 from = block.transform.localPosition;
                            Vector3 moved = Vector3.Lerp(from, target, step);
                            block.transform.localPosition = moved;
                        }
                    }
                }
                else
                {
                    Vector3 target = new Vector3(-0.515f, 0f, 0.078f);
                    float step = Time.deltaTime * 3f;
                    for (int k = 0; k < 4; k++)
                    {
                        GameObject glow = this.glowBtn[k];
                        GameObject block = this.current[k];
                        if (glow != null && block != null)
                        {
                            Vector3 from = block.transform.localPosition;
                            Vector3 moved = Vector3.Lerp(from, target, step);
                            block.transform.localPosition = moved;
                        }
                    }
                }
            }
            return;
        }
        // The show animation needs both a generated color set and a prior Show1 call.
        if (this.generated && this.isShow)
        {
            if (!this.game.end)
            {
                for (int l = 0; l < 4; l++)
                {
                    // Each play flag is a one-shot request: the shared stone sound plays once and
                    // the flag clears, while a failed slot leaves its flag set.
                    if (this.play[l] && !this.game.failAll[l])
                    {
                        this.game.stoneSound.Play();
                        this.play[l] = false;
                    }
                }
            }
            // isShowTimer is used directly as the Lerp t, which Unity clamps to 1. One second
            // after Show1 reset it, the blocks snap onto the shown position. Before that, each
            // frame moves a block by the timer's fraction of the remaining gap, for example a
            // quarter of it at 0.25 s.
            this.isShowTimer += Time.deltaTime;
            for (int m = 0; m < 4; m++)
            {
                if (!this.game.failAll[m] && !this.isHide[m])
                {
                    // There is no null check here, so this step relies on GenerateColor having
                    // filled current for the active side.
                    this.current[m].transform.localPosition = Vector3.Lerp(this.current[m].transform.localPosition, new Vector3(-0.515f, 0f, 0.078f), this.isShowTimer);
                }
            }
        }
        // Hidden slots ease toward the same position Clean resets to, with t = currentSpeed ×
        // deltaTime. This runs whether or not the segment is shown, and it is skipped only after
        // the end or while paused.
        for (int n = 0; n < 4; n++)
        {
            if (this.isHide[n] && this.current[n])
            {
                this.current[n].transform.localPosition = Vector3.Lerp(this.current[n].transform.localPosition, new Vector3(-0.558f, 0f, 0.085f), Time.deltaTime * this.game.currentSpeed);
            }
        }
    }

    /// <summary>
    /// Resets the show timer and marks the segment generated before choosing a side; if kierunek is
    /// neither 0 nor 1, those two changes are all that happens.
    /// </summary>
    public void GenerateColor()
    {
        this.isShowTimer = 0f;
        this.generated = true;
        // kierunek 0 uses lewo's first children and flips the shared value to 1, and the branch
        // below uses prawo and flips it back, so successive calls alternate sides.
        if (this.game.kierunek == 0)
        {
            this.game.kierunek = 1;
            for (int i = 0; i < 4; i++)
            {
                // Random.Range with integers excludes the upper bound, so kolor falls in 0 to
                // n1.Length − 1, and only 0–3 select a texture array.
                int colorIndex = UnityEngine.Random.Range(0, this.n1.Length);
                this.kolor[i] = colorIndex;
                Texture2D texture = null;
                // From state 1 on, the variant is also random, so every n array needs at least
                // n1.Length entries; below state 1 the variant equals kolor, so kolor 2 gives
                // n3[2] and randColor 2.
                if (this.game.state >= 1)
                {
                    int variant = UnityEngine.Random.Range(0, this.n1.Length);
                    this.randColor[i] = variant;
                    switch (colorIndex)
                    {
                        case 0:
                            texture = this.n1[variant];
                            break;
                        case 1:
                            texture = this.n2[variant];
                            break;
                        case 2:
                            texture = this.n3[variant];
                            break;
                        case 3:
                            texture = this.n4[variant];
                            break;
                    }
                }
                else
                {
                    switch (colorIndex)
                    {
                        case 0:
                            texture = this.n1[0];
                            this.randColor[i] = 0;
                            break;
                        case 1:
                            texture = this.n2[1];
                            this.randColor[i] = 1;
                            break;
                        case 2:
                            texture = this.n3[2];
                            this.randColor[i] = 2;
                            break;
                        case 3:
                            texture = this.n4[3];
                            this.randColor[i] = 3;
                            break;
                    }
                }
                // The side's first child becomes the slot's active block and receives the texture;
                // randColor keeps the variant so the glow methods can pick the matching g texture.
                this.current[i] = this.lewo[i].transform.GetChild(0).gameObject;
                this.current[i].renderer.material.mainTexture = texture;
            }
            return;
        }
        // Mirror of the branch above for the prawo side.
        if (this.game.kierunek == 1)
        {
            this.game.kierunek = 0;
            for (int j = 0; j < 4; j++)
            {
                int colorIndex = UnityEngine.Random.Range(0, this.n1.Length);
                this.kolor[j] = colorIndex;
                Texture2D texture = null;
                if (this.game.state >= 1)
                {
                    int variant = UnityEngine.Random.Range(0, this.n1.Length);
                    this.randColor[j] = variant;
                    switch (colorIndex)
                    {
                        case 0:
                            texture = this.n1[variant];
                            break;
                        case 1:
                            texture = this.n2[variant];
                            break;
                        case 2:
                            texture = this.n3[variant];
                            break;
                        case 3:
                            texture = this.n4[variant];
                            break;
                    }
                }
                else
                {
                    switch (colorIndex)
                    {
                        case 0:
                            texture = this.n1[0];
                            this.randColor[j] = 0;
                            break;
                        case 1:
                            texture = this.n2[1];
                            this.randColor[j] = 1;
                            break;
                        case 2:
                            texture = this.n3[2];
                            this.randColor[j] = 2;
                            break;
                        case 3:
                            texture = this.n4[3];
                            this.randColor[j] = 3;
                            break;
                    }
                }
                this.current[j] = this.prawo[j].transform.GetChild(0).gameObject;
                this.current[j].renderer.material.mainTexture = texture;
            }
        }
    }

    /// <summary>
    /// Glows every slot that has not failed. A BlokGlow prefab loaded from Resources is
    /// instantiated at the block's pose, then textured from the g array chosen by kolor at index
    /// randColor. It expects GenerateColor to have filled current.
    /// </summary>
    public void Glow()
    {
        for (int i = 0; i < 4; i++)
        {
            if (!this.game.failAll[i])
            {
                this.glowBtn[i] = (UnityEngine.Object.Instantiate(Resources.Load("BlokGlow"), this.current[i].transform.position, this.current[i].transform.rotation) as GameObject);
                // Parenting makes the glow follow the block's slides and the segment's scrolling,
                // and because the scale is set after parenting, 1.02 is relative to the block.
                this.glowBtn[i].transform.parent = this.current[i].transform;
                this.glowBtn[i].transform.localScale = new Vector3(1.02f, 1.02f, 1.02f);
                if (this.kolor[i] == 0)
                {
                    this.glowBtn[i].renderer.material.mainTexture = this.g1[this.randColor[i]];
                }
                if (this.kolor[i] == 1)
                {
                    this.glowBtn[i].renderer.material.mainTexture = this.g2[this.randColor[i]];
                }
                if (this.kolor[i] == 2)
                {
                    this.glowBtn[i].renderer.material.mainTexture = this.g3[this.randColor[i]];
                }
                if (this.kolor[i] == 3)
                {
                    this.glowBtn[i].renderer.material.mainTexture = this.g4[this.randColor[i]];
                }
            }
        }
    }

    /// <summary>
    /// Glows one slot after guarding against id -1, an ungenerated segment, a missing block and a
    /// failed slot. It also re-applies the block's own n texture from kolor and randColor.
    /// </summary>
    public void Glow(int id)
    {
        if (id == -1)
        {
            return;
        }
        if (!this.generated)
        {
            return;
        }
        if (this.current[id] == null)
        {
            return;
        }
        int i = id;
        if (this.game.failAll[id])
        {
            return;
        }
        this.glowBtn[i] = (UnityEngine.Object.Instantiate(Resources.Load("BlokGlow"), this.current[i].transform.position, this.current[i].transform.rotation) as GameObject);
        this.glowBtn[i].transform.parent = this.current[i].transform;
        this.glowBtn[i].transform.localScale = new Vector3(1.02f, 1.02f, 1.02f);
        if (this.kolor[i] == 0)
        {
            this.current[i].renderer.material.mainTexture = this.n1[this.randColor[i]];
            this.glowBtn[i].renderer.material.mainTexture = this.g1[this.randColor[i]];
        }
        if (this.kolor[i] == 1)
        {
            this.current[i].renderer.material.mainTexture = this.n2[this.randColor[i]];
            this.glowBtn[i].renderer.material.mainTexture = this.g2[this.randColor[i]];
        }
        if (this.kolor[i] == 2)
        {
            this.current[i].renderer.material.mainTexture = this.n3[this.randColor[i]];
            this.glowBtn[i].renderer.material.mainTexture = this.g3[this.randColor[i]];
        }
        if (this.kolor[i] == 3)
        {
            this.current[i].renderer.material.mainTexture = this.n4[this.randColor[i]];
            this.glowBtn[i].renderer.material.mainTexture = this.g4[this.randColor[i]];
        }
    }

    /// <summary>
    /// Same as Glow(int) except that it skips the failAll test, so Update can glow a winner even
    /// when that slot failed.
    /// </summary>
    public void GlowSpecial(int id)
    {
        if (id == -1)
        {
            return;
        }
        if (!this.generated)
        {
            return;
        }
        if (this.current[id] == null)
        {
            return;
        }
        int i = id;
        this.glowBtn[i] = (UnityEngine.Object.Instantiate(Resources.Load("BlokGlow"), this.current[i].transform.position, this.current[i].transform.rotation) as GameObject);
        this.glowBtn[i].transform.parent = this.current[i].transform;
        this.glowBtn[i].transform.localScale = new Vector3(1.02f, 1.02f, 1.02f);
        if (this.kolor[i] == 0)
        {
            this.current[i].renderer.material.mainTexture = this.n1[this.randColor[i]];
            this.glowBtn[i].renderer.material.mainTexture = this.g1[this.randColor[i]];
        }
        if (this.kolor[i] == 1)
        {
            this.current[i].renderer.material.mainTexture = this.n2[this.randColor[i]];
            this.glowBtn[i].renderer.material.mainTexture = this.g2[this.randColor[i]];
        }
        if (this.kolor[i] == 2)
        {
            this.current[i].renderer.material.mainTexture = this.n3[this.randColor[i]];
            this.glowBtn[i].renderer.material.mainTexture = this.g3[this.randColor[i]];
        }
        if (this.kolor[i] == 3)
        {
            this.current[i].renderer.material.mainTexture = this.n4[this.randColor[i]];
            this.glowBtn[i].renderer.material.mainTexture = this.g4[this.randColor[i]];
        }
    }

    /// <summary>
    /// Removes any glow, swaps in fail[kolor] unless Clean marked kolor as -1, and marks the slot
    /// hidden so Update slides it away; fail needs an entry for each kolor GenerateColor can draw.
    /// </summary>
    public void Fail(int x)
    {
        if (this.glowBtn[x])
        {
            // Deactivating first hides the glow at once, since Destroy takes effect only at the
            // end of the frame, and nulling the slot lets Update's winner test see that no glow
            // exists.
            this.glowBtn[x].SetActive(false);
            UnityEngine.Object.Destroy(this.glowBtn[x].gameObject);
            this.glowBtn[x] = null;
        }
        if (this.current[x] && this.kolor[x] != -1)
        {
            this.current[x].renderer.material.mainTexture = this.fail[this.kolor[x]];
        }
        this.isHide[x] = true;
    }

    /// <summary>
    /// Removes every slot's glow and leaves block textures and flags untouched.
    /// </summary>
    public void HideGlow()
    {
        for (int i = 0; i < 4; i++)
        {
            if (this.glowBtn[i])
            {
                this.glowBtn[i].SetActive(false);
                UnityEngine.Object.Destroy(this.glowBtn[i].gameObject);
                this.glowBtn[i] = null;
            }
        }
    }

    /// <summary>
    /// Resetting isShowTimer restarts the Lerp ramp in Update, and clearing isHide lets every slot
    /// move toward the shown position.
    /// </summary>
    public void Show1()
    {
        this.isShowTimer = 0f;
        this.isShow = true;
        this.game.stoneSound.Play();
        for (int i = 0; i < 4; i++)
        {
            this.isHide[i] = false;
        }
    }

    /// <summary>
    /// Marks all slots hidden and ends showing, so only Update's hide easing moves the blocks
    /// afterwards.
    /// </summary>
    public void Hide1()
    {
        for (int i = 0; i < 4; i++)
        {
            this.isHide[i] = true;
        }
        this.isShow = false;
    }

    /// <summary>
    /// Hides one slot and drops its glow but, unlike Fail, keeps the block's current texture.
    /// </summary>
    public void Hide(int x)
    {
        this.isHide[x] = true;
        if (this.glowBtn[x])
        {
            this.glowBtn[x].SetActive(false);
            UnityEngine.Object.Destroy(this.glowBtn[x].gameObject);
            this.glowBtn[x] = null;
        }
    }

    /// <summary>
    /// Clears the show, generated, hide and latch flags and destroys the glows. It returns both
    /// sides' child blocks, and any current block, to the normal texture and the hidden position.
    /// kolor -1 then tells Fail not to swap textures.
    /// </summary>
    public void Clean()
    {
        this.isShow = false;
        this.generated = false;
        for (int i = 0; i < 4; i++)
        {
            this.isHide[i] = false;
            this.setter[i] = false;
            if (this.glowBtn[i])
            {
                this.glowBtn[i].SetActive(false);
                UnityEngine.Object.Destroy(this.glowBtn[i].gameObject);
                this.glowBtn[i] = null;
            }
            this.prawo[i].transform.GetChild(0).renderer.material.mainTexture = this.normal;
            this.prawo[i].transform.GetChild(0).transform.localPosition = new Vector3(-0.558f, 0f, 0.085f);

            this.lewo[i].transform.GetChild(0).renderer.material.mainTexture = this.normal;
            this.lewo[i].transform.GetChild(0).transform.localPosition = new Vector3(-0.558f, 0f, 0.085f);

            if (this.current[i] != null)
            {
                this.current[i].renderer.material.mainTexture = this.normal;
                this.current[i].transform.localPosition = new Vector3(-0.558f, 0f, 0.085f);
            }
            this.kolor[i] = -1;
        }
    }

    /// <summary>
    /// Found in Awake and shared with every other segment that looks it up, so kierunek toggles
    /// across calls.
    /// </summary>
    private WspinaczkaGameControl game;

    /// <summary>
    /// Set by GenerateColor and cleared by Clean; while it is false, the show and end animations
    /// and both single-slot glow methods do nothing.
    /// </summary>
    public bool generated;

    /// <summary>
    /// n1–n4 hold block textures and g1–g4 the matching glow textures; kolor chooses the array and
    /// randColor the entry.
    /// </summary>
    public Texture2D[] n1;

    public Texture2D[] n2;

    public Texture2D[] n3;

    public Texture2D[] n4;

    public Texture2D[] g1;

    public Texture2D[] g2;

    public Texture2D[] g3;

    public Texture2D[] g4;

    /// <summary>
    /// Indexed by kolor in Fail.
    /// </summary>
    public Texture2D[] fail;

    /// <summary>
    /// The texture Clean puts on every block.
    /// </summary>
    public Texture2D normal;

    /// <summary>
    /// Filled in Awake from element 0 of p1–p4, and prawo from element 1; only the first child of
    /// each entry is ever textured or moved.
    /// </summary>
    public GameObject[] lewo = new GameObject[4];

    public GameObject[] prawo = new GameObject[4];

    public GameObject[] p1;

    public GameObject[] p2;

    public GameObject[] p3;

    public GameObject[] p4;

    /// <summary>
    /// Set by GenerateColor to the active side's blocks; Clean does not clear it, so it keeps the
    /// last side's blocks.
    /// </summary>
    public GameObject[] current = new GameObject[4];

    /// <summary>
    /// 0–3 selects among n1–n4 and g1–g4, and -1 after Clean means no color.
    /// </summary>
    public int[] kolor = new int[4];

    public int[] randColor = new int[4];

    public GameObject[] glowBtn = new GameObject[4];

    public bool isShow;

    /// <summary>
    /// Seconds since Show1, used as the Lerp factor.
    /// </summary>
    public float isShowTimer;

    /// <summary>
    /// True for a slot while its block should ease toward the hidden position.
    /// </summary>
    public bool[] isHide = new bool[4];

    /// <summary>
    /// Per-slot one-shot sound requests that Update consumes while the segment is shown.
    /// </summary>
    public bool[] play = new bool[4];

    /// <summary>
    /// Latch set once Update has glowed or failed a slot; only Clean clears it.
    /// </summary>
    private bool[] setter = new bool[4];
}
