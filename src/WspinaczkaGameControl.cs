/*
 * Runs a four-player climbing minigame in which the lowest segment of a column is the current row,
 * and each player scores by pressing the key whose index matches their own colour on that row.
 * Init fills segment from studnia's children and resets all per-round state. Update does the rest
 * each frame: it advances TimerClock through three states that raise currentSpeed and colour more
 * segments, recycles the bottom segment to the top once it drops below the players' line, loads
 * the new row's colours into klocek and lets computer players answer through SimpleAI. Human
 * OnTouchOne handlers and the AI both go through CheckPlayer, which adds points to player, adds
 * lost lives to fail and grants grace answers through coutner. Once three players have lost every
 * life, a countdown sets end, the camera glides to camPos, the sun and winner animations play, and
 * endgame stops the loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class WspinaczkaGameControl : LorraTix {
    /// <summary>
    /// Seconds spent in state 0 and in state 1 before Update moves to the next state; state 2 has
    /// no limit.
    /// </summary>
    const int State0Time = 40;
    const int State1Time = 40;
    public AudioClip failSound;
     public AudioClip win;
    public AudioSource stoneSound;
    public AudioSource[] buttonSound;
    public AudioSource[] answerSound;
    public AudioClip[] answerSounds;
    public AudioSource source;

    public AudioClip s1;
    public AudioClip s2;
    public GameObject camPos;
    public GameObject camPos2;
    [HideInInspector]
    public GameObject studnia;
    public float currentSpeed;
    public int state;
    /// <summary>
    /// Together with state, sets how far apart coloured segments are: CreateSegment colours one
    /// segment in every (destensity - state + 1).
    /// </summary>
    private int destensity;

    /// <summary>
    /// Vertical spacing between neighbouring segments, measured in Init from the first two; it
    /// places recycled segments and sets the drop threshold.
    /// </summary>
    private float diffSegment;
    private float lineY;
    [HideInInspector]
    public int[] player = new int[4];
    [HideInInspector]
    public int taker;
    [HideInInspector]
    public int kierunek;
    public WspinaczkaSegment currentSegment;
    public float startSpeed = 2.5f;
    public List<GameObject> segment = new List<GameObject>();
    public CurrentState[] states = new CurrentState[3];
    public float timer = 4f;
    public float SuperTimer = 10f;
    public bool[] isAI = new bool[4];
    public float TimerClock = 40f;
    private int lifeCount = 3;
    /// <summary>
    /// Colour index each player must answer on the current segment; -1 after a scored answer.
    /// </summary>
    public int[] klocek = new int[4];
    public int[] fail = new int[4];
    public bool[] failAll = new bool[4];

    [HideInInspector]
    public bool endgame;
    [HideInInspector]
    public float[] ter = new float[4];
    [HideInInspector]
    public float[] terB = new float[4];
    
    private int stateSpeed;

    public SlonceController slonce;
    public GameObject winnerAnimP1;
    public GameObject winnerAnimP2;
    public GameObject winnerAnimP3;
    public GameObject winnerAnimP4;

    private bool gameEnd = true;

    private bool winnerAnimBool = true;
    public GameObject winnerSpawnP1;
    public GameObject winnerSpawnP2;
    public GameObject winnerSpawnP3;
    public GameObject winnerSpawnP4;

    public GameObject serce;
    private bool winnerAnimCatchTime = true;
    /// <summary>
    /// The far-future default keeps the Time.time check in Update false until the camera arrives
    /// and sets it four seconds ahead.
    /// </summary>
    private float winnerAnimStart = 1000000000f;
    /// <summary>
    /// Last segment each player answered; a match with currentSegment blocks another answer, and
    /// the entry is reset to null when a new segment becomes current.
    /// </summary>
    public WspinaczkaSegment[] oldSegment = new WspinaczkaSegment[4];
    /// <summary>
    /// Grace answers left after a failure; while above zero, CheckPlayer scores any key.
    /// </summary>
    public int[] coutner = new int[4];

    private float superTimer;
    public bool end;
    public override void Awake() {
        base.Awake();
        source = GetComponent<AudioSource>();

        // Short games get one life and destensity 0, so every segment is coloured; otherwise
        // players get three lives and, in state 0, one segment in three is coloured.
        if (!BuildSettings.Instance.ShortMiniGames)
        {
            destensity = 2;
            lifeCount = 3;
        }
        else
        {
            destensity = 0;
            lifeCount = 1;
        }
    }
    
    public void ClearAudio() {
        source.clip = null;
    }

    public void CleanSegment(GameObject obj) {
        obj.GetComponent<WspinaczkaSegment>().Clean();
    }
    public void OnTimerEnd() {
        end = true;
    }

    public void CreateSegment(GameObject obj) {
        // After the removal a 20-entry list holds 19 items, so segment[18] is the topmost one
        // left; obj goes one spacing above it and is appended as the new top.
        segment.Remove(obj);
        obj.transform.position = new Vector3(obj.transform.position.x, segment[18].transform.position.y + diffSegment, obj.transform.position.z);

        // The threshold shrinks as state rises. With destensity 2, taker cycles 0,1,2 in state 0,
        // so every third recycled segment is coloured; state 1 colours every second and state 2
        // every one. In short mode the threshold is zero or negative, so each segment is coloured.
        if (taker > destensity - state) {
            taker = 0;
        }
        if (taker <= 0)
            obj.GetComponent<WspinaczkaSegment>().GenerateColor();

        taker++;
        segment.Add(obj);
    }

    void Init() {
        for(int i = 0; i < 4; i++) {
            scrPads.player[i].ApplyItem(lifeCount);
        }
        

        isAI[0] = !PlayerManager.GetPlayerByColor(PlayerColor.Red).IsHumanPlayer;
        isAI[1] = !PlayerManager.GetPlayerByColor(PlayerColor.Blue).IsHumanPlayer;
        isAI[2] = !PlayerManager.GetPlayerByColor(PlayerColor.Green).IsHumanPlayer;
        isAI[3] = !PlayerManager.GetPlayerByColor(PlayerColor.Yellow).IsHumanPlayer;

        cameraManager.mainCamera.transform.position = camPos2.transform.position;
        cameraManager.mainCamera.transform.rotation = camPos2.transform.rotation;
        TimerClock = State0Time;
        for(int i = 0; i < 4; i++) {
            coutner[i] = 0;
        }
        
        // Children are collected in hierarchy order; the code relies on index 0 being the lowest
        // and on at least 20 entries (indices up to 19).
        foreach (Transform t in studnia.transform) {
            segment.Add(t.gameObject);
        }
        SuperTimer = 0;
        diffSegment = segment[1].transform.position.y - segment[0].transform.position.y;
        lineY = segment[0].transform.position.y; // the players' line, where the lowest segment starts
        for(int i = 6; i < 20; i++) {
            if (taker > destensity) {
                taker = 0;
            }
            if (taker == 0) 
                segment[i].GetComponent<WspinaczkaSegment>().GenerateColor();
            
            taker++;
        }

        currentSpeed = startSpeed;
        state = 0;
        TimerClock = 0;
        taker = 0;
        kierunek = 0;
        for (int i = 0; i < 4; i++) {
            fail[i] = 0;
            failAll[i] = false;
        }
        // Cleaning every segment wipes the colours from the first pass, so the pass below decides
        // the starting layout.
        foreach(GameObject o in segment)
            o.GetComponent<WspinaczkaSegment>().Clean();

        // With taker at 0 and destensity 2, segments 6, 9, 12, 15 and 18 are coloured and 0 to 5
        // start blank; in short mode all fourteen from 6 to 19 are coloured.
        for (int i = 6; i < 20; i++) {
            if (taker > destensity) {
                taker = 0;
            }
            if (taker == 0)
                segment[i].GetComponent<WspinaczkaSegment>().GenerateColor();

            taker++;
        }
        endgame = false;
        for(int i = 0; i < 4; i++) {
            ter[i] = Random.Range(52f, 55.5f);
        }
        
        foreach (GameObject winners in GameObject.FindGameObjectsWithTag("WinnerAnim")) {
            Destroy(winners);
        }

        endTime = 5.0f;
        toEnd = false;
        end = false;
    }
    public bool toEnd = false;
    private float extraTime;
    private float endTime;
    void Update() {
        if (!GameManager.IsMiniGameStarted()) {
            return;
        }
        // Once end is set, the frame keeps running even when the minigame is finished or paused,
        // so the camera and winner sequence can complete after EndMiniGame.
        if ((GameManager.IsMiniGameFinished() || GameManager.IsPaused()) && !end)
        {
            return;
        }

        // gameEnd lets the final UpdateList run only once after endgame is set.
        if (endgame) {
            if (gameEnd) {
                GameManager.UpdateList(player[0],player[1],player[2],player[3]);
                gameEnd = false;
            }
            return;
        }
        int heartCount =0;
        // Counting is skipped once end or toEnd is set, so heartCount stays 0 and the countdown
        // below is not restarted every frame.
        if(!end && !toEnd)
            for (int i = 0; i < 4; i++) {
                if (failAll[i])
                {
                    heartCount++;
                }
            }

        // Three of the four players out ends the round; the countdown is cut to 1 s when IsWinner
        // holds for all four colours.
        if (heartCount >= 3) {
            if (PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, PlayerColor.Red) &&
            PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, PlayerColor.Blue) &&
            PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, PlayerColor.Green) &&
            PlayerManager.IsWinner(PlayerManager.ScoreType.Diamonds, PlayerColor.Yellow))
            {
                endTime = 1f;
            }
            else
            {
                endTime = 5f;
            }
            toEnd = true;
        }

        if (!end && toEnd) {
            for (int i = 0; i < scrPads.player.Length; i++) {
                scrPads.player[i].ApplyItem(lifeCount-fail[i]);
            }
            // At 60 fps the 5 s countdown takes about 300 frames; then end is set and endTime is
            // restored.
            endTime -= Time.deltaTime;

            if (endTime <= 0f) {
                endTime = 5f;
                toEnd = false;
                end = true;
            }
        }
        if (end) {
            GameManager.EndMiniGame();
            GameManager.UpdateList(player[0],player[1],player[2],player[3]);
            currentSpeed = 0;
            // Lerp with deltaTime / 2 covers a fixed share of the remaining distance each frame
            // (about 0.8% at 60 fps), so the camera slows as it nears camPos.
            cameraManager.mainCamera.transform.position = Vector3.Lerp(cameraManager.mainCamera.transform.position, camPos.transform.position, Time.deltaTime / 2);

            for (int i = 0; i < scrPads.player.Length; i++) {
                scrPads.player[i].ApplyItem(lifeCount - fail[i]);
            }


            currentSpeed = 0;

            // The 10-unit radius starts the sun animation before the 1-unit radius triggers the
            // winner sound and display.
            if (Vector3.Distance(cameraManager.mainCamera.transform.position, camPos.transform.position) < 10.0f) {
                slonce.startAnim = true;
            }


            if (Vector3.Distance(cameraManager.mainCamera.transform.position, camPos.transform.position) < 1.0f && winnerAnimCatchTime) {
                source.clip = win;
                source.Play();
                winnerAnimStart = Time.time + 4f;
                ShowWinner();
                winnerAnimCatchTime = false;
            }

            for(int i = 0; i < 4; i++) {
                coutner[i] = 0;
            }
            

            // endgame needs both four seconds after the winner display and the sun animation's end
            // flag.
            if(Time.time >= winnerAnimStart && slonce.end) {
                endgame = true;
                return;
            }
        }

        
        else 
            GameManager.UpdateList(player[0],player[1], player[2], player[3]);
  
       
        

        for (int i = 0; i < 4; i++) {
            // Capping fail at lifeCount keeps lifeCount - fail from dropping below zero on the
            // pads; failAll then counts toward the end of the round and blocks CheckPlayer and
            // SimpleAI.
            if (fail[i] >= lifeCount) {
                fail[i] = lifeCount;
                failAll[i] = true;
            }
            else if (fail[i] < lifeCount) {
                for (int j = 0; j < scrPads.player.Length; j++) {
                    scrPads.player[j].ApplyItem(lifeCount - fail[j]);
                }
            }
        }

        // TimerClock counts only in states 0 and 1: state 1 starts at 40 s and state 2 at 80 s,
        // and state 2 then lasts until the round ends.
        if (state != 2) {
            TimerClock += Time.deltaTime;
        }
        if (TimerClock >= State0Time & state == 0) {
            state = 1;
            TimerClock = 0;
            DebugLayer.SendLog("Change state to 1", DebugLayer.MessagePriority.LEVEL_2);
        }
        else if (TimerClock >= State1Time & state == 1) {
            DebugLayer.SendLog("Change state to 1", DebugLayer.MessagePriority.LEVEL_2);
            state = 2;

            TimerClock = 0;
        }
        else if (TimerClock >= 20f & state == 2) {
        }


        // State 0 accelerates with states[0], state 1 with states[1], and state 2 keeps raising
        // the target speed in GoZero.
        switch (state) {
            case 0:
                GoTwo();
                break;
            case 1:
                GoOne();
                break;
            case 2:
                GoZero();
                break;
        }

        // The lowest segment is the players' row; one spacing below the line it leaves the well and
        // goes back on top, and the next one becomes the row whose blocks the players answer.
        if (segment[0].transform.position.y < lineY - diffSegment) {
            CleanSegment(segment[0]);
            CreateSegment(segment[0]);
        }
        // A new current segment copies its kolor into klocek and clears oldSegment, so each player
        // gets one fresh answer.
        if (currentSegment == null || currentSegment.gameObject != segment[0]) {
            currentSegment = segment[0].GetComponent<WspinaczkaSegment>();
            currentSegment.Show1();
            for (int i = 0; i < 4; i++) {
                klocek[i] = currentSegment.kolor[i];
                oldSegment[i] = null;
            }
        }

        SimpleAI();
        CPUHelp();
    }

    private void CPUHelp()
    {
    }

    private int LastState = -1;
    private void SimpleAI()
    {
        if (currentSegment == null)
            return;

        float cpuDiffficulty = GameManager.GetCpuDifficult();
        // Example: difficulty 0.5 gives failureRate 0.06, so delayProbablity is 0.02 in state 0,
        // 0.03 in state 1 and 0.06 in state 2.
        float failureRate = 0.02f + 0.08f * (1f - cpuDiffficulty);
        float delayProbablity = failureRate / (3 - state);

        if (LastState != state)
            DebugLayer.SendLog("AI failure rate: " + (100f * delayProbablity).ToString("F2") + "%", DebugLayer.MessagePriority.LEVEL_2);
        LastState = state;


        for (int i = 0; i < 4; i++)
        {
            if (PlayerManager.GetPlayerByColor((PlayerColor)i).IsHumanPlayer)
                continue;

            if (failAll[i] || end || toEnd || !isAI[i])
                continue;

            //Wstepna weryfikacja
            if (klocek[i] != -1 && oldSegment[i] != currentSegment && currentSegment.isShowTimer > UnityEngine.Random.Range(0.5f, 0.95f))
            {
                bool if1 = Random.Range(0.0f, 1.0f) >= delayProbablity;
                if (if1)
                {
                    CheckPlayer(klocek[i], i);
                }
                else
                {
                    // With probability delayProbablity the AI presses the next index modulo 4
                    // instead of its own colour.
                    CheckPlayer((klocek[i] + 1) % 4, i);
                }
            }
        }
    }
    /// <summary>
    /// Random.Range(0, t) uses the integer overload, so terB is an integer in [0, t): a failure
    /// comes with chance 1/t (t = 5 gives 20%), otherwise the player scores.
    /// </summary>
    private void SterAI(int f, int t, int x) {
        terB[x] = Random.Range(0, t);
        DebugLayer.SendLog(terB[x] + " " + x, DebugLayer.MessagePriority.LEVEL_0);
        if (currentSegment.kolor[x] == -1)
            return;

        if (klocek[x] == -1)
            return;

        if (terB[x] == 0) {
            if(x == 0)
                FailAI(0);
            if (x == 1)
                FailAI(1);
            if (x == 2)
                FailAI(2);
            if (x == 3)
                FailAI(3);
        }
        else {
            if (x == 0)
                AddPointAI(0);
            if (x == 1)
                AddPointAI(1);
            if (x == 2)
                AddPointAI(2);
            if (x == 3)
                AddPointAI(3);
        }
    }

    



    public void AddPointAI(int id) {
        if (currentSegment.kolor[id] == -1)
            return;

        if (klocek[id] == -1)
            return;
        // Random.Range(0, 1) is the integer overload with an exclusive maximum, so it always
        // returns 0.
        answerSound[id].clip = answerSounds[Random.Range(0,1)];
        answerSound[id].Play();

        //Blokowanie samego siebie
        klocek[id] = -1;
        currentSegment.kolor[id] = -1;

        player[id]++;
        currentSegment.Hide(id);
    }

    public void RefreshHelper(int id)
    {
    }

    /// <summary>
    /// Applies the same penalties as a wrong key in CheckPlayer but sets no grace count.
    /// </summary>
    void FailAI(int id) {
        scrAdditionalUIContainer.ShowObject(id, serce);
        AudioManager.PlayClip(failSound);
        Debug.Log(" FAIL AI ");
        answerSound[id].clip = answerSounds[2];
        answerSound[id].Play();
        currentSegment.Fail(id);
        fail[id]++;
    }
    void GoTwo() {

        // Picks the speedState band whose [startSpeed, endSpeed) contains currentSpeed and moves
        // toward endState through Mathfx.Hermite, with frame time times the band's time as the
        // parameter; nothing changes within 0.1 of endState or outside every band.
        if (currentSpeed <= states[0].endState - 0.1f)
            for (int i = 0; i < states[0].speedState.Length; i++) {
                if (currentSpeed >= states[0].speedState[i].startSpeed && currentSpeed < states[0].speedState[i].endSpeed) {
                    currentSpeed = Mathfx.Hermite(currentSpeed, states[0].endState, Time.deltaTime * states[0].speedState[i].time);
                    break;
                }
            }
    }

    void GoOne() {
        // Same stepping as GoTwo, using states[1].
        if (currentSpeed <= states[1].endState - 0.1f)
            for (int i = 0; i < states[1].speedState.Length; i++) {
                if (currentSpeed >= states[1].speedState[i].startSpeed && currentSpeed < states[1].speedState[i].endSpeed) {
                    currentSpeed = Mathfx.Hermite(currentSpeed, states[1].endState, Time.deltaTime * states[1].speedState[i].time);
                    break;
                }
            }
    }
    void GoZero() {

        // Every 15 s in state 2 the target becomes the current speed plus 0.2 (6.0 gives 6.2),
        // reached with the first band time of states[0].
        SuperTimer += Time.deltaTime;
        if (SuperTimer >= 15f) {
            SuperTimer = 0;
            extraTime = currentSpeed + 0.2f;
        }
        if (currentSpeed < extraTime) {
            currentSpeed = Mathfx.Hermite(currentSpeed, extraTime, Time.deltaTime * states[0].speedState[0].time);
        }
    }

    void CheckPlayer(int answer, int id) {
        // Guards reject eliminated players, answers once the sun animation has started, hidden
        // blocks and a second answer on the same segment.
        if (failAll[id]) {
            return;
        }
        if (slonce.startAnim)
            return;
        if (currentSegment == null)
            return;
        //Blokada na kratki ktore sa wyrzucone
        if (currentSegment.isHide[id])
            return;

        //Blokada na spamowanie tych samych kratek
        if (oldSegment[id] == currentSegment)
            return;

        // A grace answer scores whatever key was pressed and uses up one grace count.
        if (coutner[id] > 0) {

            klocek[id] = -1;
            player[id]++;
            currentSegment.Hide(id);

            coutner[id]--;
        }
        else if (answer == klocek[id]) {

            klocek[id] = -1;
            player[id]++;
            currentSegment.Hide(id);
        }
        else if (coutner[id] <= 0) {
            currentSegment.Fail(id);
            fail[id]++;
            answerSound[id].clip = answerSounds[2];
            answerSound[id].Play();
            scrAdditionalUIContainer.ShowObject(id, serce);
            AudioManager.PlayClip(failSound);

            // A failure in state 0 or 1 grants one grace answer; in state 2 it grants four.
            if (state < 2)
                coutner[id] = 1;

            else if(state >=2)
                coutner[id] = 4;
        }
        // Recording the segment blocks any further key on it, including after a wrong answer.
        oldSegment[id] = currentSegment;
    }


    /// <summary>
    /// For each pad, whose index is the handler's last digit, D sends 0, A sends 1, W sends 2 and S
    /// sends 3.
    /// </summary>
    void OnTouchOneW0() {
        buttonSound[0].Play();
        CheckPlayer(2, 0);
    }
    void OnTouchOneS0() {
        buttonSound[0].Play();
        CheckPlayer(3, 0);
    }
    void OnTouchOneA0() {
        buttonSound[0].Play();
        CheckPlayer(1, 0);
    }
    void OnTouchOneD0() {
        buttonSound[0].Play();
        CheckPlayer(0, 0);
    }



    void OnTouchOneW1() {
        buttonSound[1].Play();
        CheckPlayer(2, 1);
    }
    void OnTouchOneS1() {
        buttonSound[1].Play();
        CheckPlayer(3, 1);
    }
    void OnTouchOneA1() {
        buttonSound[1].Play();
        CheckPlayer(1, 1);
    }
    void OnTouchOneD1() {
        buttonSound[1].Play();
        CheckPlayer(0, 1);
    }



    void OnTouchOneW2() {
        buttonSound[2].Play();
        CheckPlayer(2, 2);
    }
    void OnTouchOneS2() {
        buttonSound[2].Play();
        CheckPlayer(3, 2);
    }
    void OnTouchOneA2() {
        buttonSound[2].Play();
        CheckPlayer(1, 2);
    }
    void OnTouchOneD2() {
        buttonSound[2].Play();
        CheckPlayer(0, 2);
    }



    void OnTouchOneW3() {
        buttonSound[3].Play();
        CheckPlayer(2, 3);
    }
    void OnTouchOneS3() {
        buttonSound[3].Play();
        CheckPlayer(3, 3);
    }
    void OnTouchOneA3() {
        buttonSound[3].Play();
        CheckPlayer(1, 3);
    }
    void OnTouchOneD3() {
        buttonSound[3].Play();
        CheckPlayer(0, 3);
    }


    private void ShowWinner() {
        // winnerAnimBool makes GameManager.ShowWinner run only once.
        if (winnerAnimBool) {
            GameManager.ShowWinner();
            winnerAnimBool = false;
        }
    }


    /// <summary>
    /// Gives the heart and sound feedback only; fail is left unchanged.
    /// </summary>
    public void OnFail(int player) {
        scrAdditionalUIContainer.ShowObject(player, serce);
        AudioManager.PlayClip(failSound);
    }
}
