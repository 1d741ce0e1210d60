/*
 * Runs a four-player fishing reaction game. StartGry builds one gracz record per colour slot,
 * InicjujRunde resets the bobber to start each round, and play opens in state w_trakcie after a
 * 1.5 s wait. Human buttons and CPU timers (OdliczajCzasyGraczy, FalstartCPU) all lead to Reakcja,
 * which scores a player once per round by the bobber's state at that moment. A round ends when all
 * four have reacted or the timer runs out; ZakonczRunde then settles idle players, adds round
 * points to totals, and starts the next round or ends the game after iloscRund rounds.
 */
using UnityEngine;
using System.Collections;

public class FishingGameControl: MonoBehaviour {

	/// <summary>
	/// Only w_trakcie lets Reakcja and OdliczajCzasyGraczy act; przerwa covers pauses and the gap
	/// between rounds, and zakonczona keeps ZakonczGre from starting its end sequence twice.
	/// </summary>
	public enum stan_rozgrywki {animacja_poczatkowa, w_trakcie, przerwa, animacja_koncowa, zakonczona};
	public stan_rozgrywki stan_gry;

    /// <summary>
    /// Passed to GameManager.ResetTimer by RozpocznijOdliczanie as the time allowed to react.
    /// </summary>
    const float czasNaReakcje = 6f;

    /// <summary>
    /// Accumulates time spent in w_trakcie while the bobber is not in its branie state; zeroed by
    /// InicjujRunde each round.
    /// </summary>
    public float globalnyCzas;

    public GameObject[] wedki;

    public GameObject[] rybki;
    public GameObject[] rybkiSkala;
    /// <summary>
    /// Round stopwatch shared by all players: zeroed in InicjujRunde, advanced only by
    /// OdliczajCzasyGraczy, compared against each CPU's wylosowany_czas and copied into zegar when
    /// a player reacts.
    /// </summary>
    float stoper;

	public Transform[] txtSpots;
    Bobber bobber;
    public int iloscRund { get; set; }
    int biezacaRunda;
    /// <summary>
    /// Points left for the next correct catch this round: reset to 3 in InicjujRunde and lowered by
    /// each RozdajPunkty call, so catch order decides the reward.
    /// </summary>
    int pozostaloPunktow;

    /// <summary>
    /// Slots stay null until StartGry fills all four, so StartGry must run before any round, button
    /// or timer handler.
    /// </summary>
    public gracz[] Gracz = new gracz[4];
    public void Awake() {
        // The round count is fixed here: 3 with ShortMiniGames, otherwise 10.
        if (BuildSettings.Instance.ShortMiniGames)
                iloscRund = 3;
            else
                iloscRund = 10;
    }
    void Init() {
        StartGry();
    }
    void StartGry() {
    	stan_gry = stan_rozgrywki.animacja_poczatkowa;

        Camera.main.transform.rotation = GameObject.Find("CamPosition").transform.rotation;
        Camera.main.transform.position = GameObject.Find("CamPosition").transform.position;

        bobber = GameObject.Find("o_BobberParent").GetComponent<Bobber>();
        //----------------------------------------------------------------------------------
        for (int x = 0; x < 4; x++) {
            // Slot index x is also the PlayerColor cast and the index into wedki, rybki,
            // rybkiSkala and txtSpots, so those arrays need at least four entries in colour order.
            Gracz[x] = new gracz();

            if (!PlayerManager.GetPlayerByColor((PlayerColor)x).IsHumanPlayer)
                Gracz[x].jestCPU = true;

            Gracz[x].wedka = wedki[x];
            // Rod textures are numbered from 1, so slot 0 loads wedka_map1.
            Gracz[x].wedka.transform.Find("o_Wedka").Find("tRod").renderer.material.mainTexture = Resources.Load("wedka_map" + (x + 1)) as Texture;

            Gracz[x].rybka = rybki[x];
            Gracz[x].rybkaSkala = rybkiSkala[x];

            Gracz[x].txtSpot = txtSpots[x];
        }
    }
    /// <summary>
    /// Draws a reaction delay for every CPU slot in hundredths of a second, from a inclusive to b
    /// exclusive (int Random.Range). Difficulty 0 gives 1.70–2.99 s; difficulty 1 gives a=50,
    /// b=210, so 0.50–2.09 s, meaning harder CPUs react sooner.
    /// </summary>
    void Konfiguracja_CPU() {
        for (int x = 0; x < 4; x++) {
            if (Gracz[x].jestCPU) {
                int a = 170 - (int)(GameManager.GetCpuDifficult() * 120);
                int b = 300 - (int)(GameManager.GetCpuDifficult() * 90);

                float wylosowane = UnityEngine.Random.Range(a, b);
                Gracz[x].wylosowany_czas = wylosowane * .01f;
            }
        }
    }

    void OnPause() {
        // Stopping all coroutines cancels pending rod animations, the round-end waits and the
        // delayed opening of play, so the round has to be restarted through OnResume.
        stan_gry = stan_rozgrywki.przerwa;
        StopAllCoroutines();
        //--------------------
        for (int x = 0; x < 4; x++) {
            if (Gracz[x].txt)
                Destroy(Gracz[x].txt);

            // Zero scale hides the catch-size fish until RozdajPunkty rescales it.
            Gracz[x].rybkaSkala.transform.localScale = new Vector3(0, 0, 0);
        }
    }
    void OnLetsGo() {
		OnResume ();
    }
	void OnResume() {
        // InicjujRunde increments the counter, so stepping back first replays the interrupted
        // round under the same number; at 0 (the first start via OnLetsGo) nothing is stepped back
        // and round 1 begins.
        if (biezacaRunda != 0)
		    biezacaRunda--;

		InicjujRunde ();
    }
    // -------------------
    void Update() {
        if (!GameManager.IsMiniGameStarted())
            return;

        if (stan_gry == stan_rozgrywki.w_trakcie && bobber._state != Bobber.FloatState.branie) {
            globalnyCzas += Time.deltaTime;
            
        }
    }

    public bool CzyDezaktywowany(int index) {
        if (Gracz[index].dezaktywacja)
            return true;
        else
            return false;
    }
    //---------------------------
    public void RozdajPunkty(int index) {
        // Rewards a correct catch by order: the first catcher in a round gets 3 points, the Best
        // text and fish scale 1.8; the second gets 2 and 1.4; the third 1 and 1.0; any later one 0
        // and 0.7. This sound plays on every catch, alongside the per-case sound.
        AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_fish") as AudioClip);

        switch (pozostaloPunktow) {
            case 3:
                Gracz[index].punkty = 3;
                Gracz[index].txt = Instantiate(Resources.Load("oTXTanimBest"), Gracz[index].txtSpot.position, Gracz[index].txtSpot.rotation) as GameObject;
                Gracz[index].txt.transform.parent = Gracz[index].txtSpot;

                Gracz[index].rybkaSkala.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);

                AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_best") as AudioClip);
                break;

            case 2:
                Gracz[index].rybkaSkala.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);

                Gracz[index].punkty = 2;
                Gracz[index].txt = Instantiate(Resources.Load("oTXTanimOk"), Gracz[index].txtSpot.position, Gracz[index].txtSpot.rotation) as GameObject;
                Gracz[index].txt.transform.parent = Gracz[index].txtSpot;

                AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_ok") as AudioClip);
                break;

            case 1:
                Gracz[index].rybkaSkala.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                Gracz[index].punkty = 1;
                Gracz[index].txt = Instantiate(Resources.Load("oTXTanimOk"), Gracz[index].txtSpot.position, Gracz[index].txtSpot.rotation) as GameObject;
                Gracz[index].txt.transform.parent = Gracz[index].txtSpot;

                AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_ok") as AudioClip);
                break;

            default:
                Gracz[index].rybkaSkala.transform.localScale = new Vector3(.7f, .7f, .7f);

                Gracz[index].punkty = 0;
                Gracz[index].txt = Instantiate(Resources.Load("oTXTanimOk"), Gracz[index].txtSpot.position, Gracz[index].txtSpot.rotation) as GameObject;
                Gracz[index].txt.transform.parent = Gracz[index].txtSpot;
                
                AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_ok") as AudioClip);
                break;
        }
		
		// Decrementing after the switch lets the value drop below zero after a fourth catch, and
		// such catches still land in default.
		pozostaloPunktow--;
    }
    //----------ANIMACJE---------------
    public IEnumerator WlaczAnimacje(GameObject obiekt, string nazwa, float czas) {
        // Plays the clip outright after czas seconds; PolaczAnimacje below cross-fades instead,
        // which is what the rod animations use.
        yield return new WaitForSeconds(czas);
        obiekt.animation.Play(nazwa);
    }

    public IEnumerator PolaczAnimacje(GameObject obiekt, string nazwa, float czas) {
        yield return new WaitForSeconds(czas);
        obiekt.animation.CrossFade(nazwa);
    }

   public IEnumerator ZakonczRunde() {
		GameManager.ActiveInterface (false);
		GameManager.StopTimer ();
        stan_gry = stan_rozgrywki.przerwa;

        // Idle players are settled first so their result text is included in UkryjNapisy's
        // fade-out and their points in PrzydzielPunkty's totals.
        DezaktywacjaWszystkichGraczy();
        UkryjNapisy();
        PrzydzielPunkty();

        yield return new WaitForSeconds(2f);
        // biezacaRunda was already incremented when this round began, so the game ends once it
        // reaches iloscRund; with 3 rounds, after round 3 the check is 3 > 2. Otherwise the next
        // round starts 4 s after the round ended.
        if (biezacaRunda > (iloscRund - 1)) {
            ZakonczGre();
        }
        else {
            yield return new WaitForSeconds(2);
            InicjujRunde();
        }
    }
    /// <summary>
    /// Each remaining result text plays animOut and gets a TimeDestroy component with timeToDestroy
    /// 2; null slots are skipped.
    /// </summary>
    void UkryjNapisy() {
        for (int x = 0; x < 4; x++) {
            if (Gracz[x] != null && Gracz[x].txt) {
                Gracz[x].txt.animation.Play("animOut");
                Gracz[x].txt.AddComponent<TimeDestroy>().timeToDestroy = 2;
            }
        }
    }
    /// <summary>
    /// Round points are added to the running total, which is clamped at 0: a total of 2 with a
    /// shark penalty of -5 gives -3, stored as 0. The coroutine receives the round value before it
    /// is zeroed for the next round.
    /// </summary>
    void PrzydzielPunkty() {
        for (int x = 0; x < 4; x++) {
			Gracz[x].punktyOgolne = Gracz[x].punktyOgolne + Gracz[x].punkty;

            if (Gracz[x].punktyOgolne < 0)
                Gracz[x].punktyOgolne = 0;
			
			StartCoroutine (WyswietlPunkty(x, Gracz[x].punkty));
            Gracz[x].punkty = 0;
        }
    }

    /// <summary>
    /// Players who never reacted are settled here: holding back through a shark turn earns 1 point,
    /// otherwise they lose 1. Marking them deactivated keeps late presses from scoring.
    /// </summary>
    void DezaktywacjaWszystkichGraczy() {
        for (int x = 0; x < 4; x++) {
            if (Gracz[x].dezaktywacja == false) {
                if (bobber.CzyTuraRekina() == false)
                    Porazka(x, 1);
                else
                    Zwyciestwo(x);

                Gracz[x].dezaktywacja = true;
            }
        }
    }
    void AktywacjaWszystkichGraczy() {
        for (int x = 0; x < 4; x++) {
            Gracz[x].dezaktywacja = false;
        }
    }

	public void InicjujRunde() {
		GameManager.SetTimer (0);
        bobber.ResetujSplawik();

        globalnyCzas = 0f; 
        for (int x = 0; x < 4; x++) {
            // Only human slots get the round-number text.
            if (!Gracz[x].jestCPU) {
				GameObject _nr = null;
				_nr = Instantiate(Resources.Load("prTXT_RoundNums"), Gracz[x].txtSpot.position, Gracz[x].txtSpot.rotation) as GameObject;

				PointsTXT _txt = _nr.GetComponent<PointsTXT>();
				// Before the increment below, PobierzBiezacaRunde()+1 is the 1-based round about
				// to start; the last round gets a different pokazWynik call than the others.
				if (PobierzBiezacaRunde() + 1 == iloscRund)
					_txt.pokazWynik(2, 0, 1, 0);
				else
					_txt.pokazWynik(1, PobierzBiezacaRunde() + 1, 0, 0);
            }
        }

        // No next-round sound before the first round, where the counter is still 0.
        if (biezacaRunda != 0)
            AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_next") as AudioClip);

        biezacaRunda++;
		GameManager.SetRoundBar (biezacaRunda);

        for (int x = 0; x < 4; x++) {
            stoper = 0;

            // Random.Range(0, 15) on ints gives 0–14, so each rod waits 0 to 2.8 s in 0.2 s steps
            // before blending into Rod_Idle, keeping the four rods out of step.
            float los = UnityEngine.Random.Range(0, 15) * .2f;

            StartCoroutine(PolaczAnimacje(Gracz[x].wedka, "Rod_Idle", los));
        }

        pozostaloPunktow = 3;
        Konfiguracja_CPU();

        // Play opens only after 1.5 s; until then stan_gry is not w_trakcie, so Reakcja ignores
        // presses.
        StartCoroutine(PoczekajNaAnimacje(1.5f));
    }
    IEnumerator PoczekajNaAnimacje(float czas) {
        yield return new WaitForSeconds(czas);

        stan_gry = stan_rozgrywki.w_trakcie;
        AktywacjaWszystkichGraczy();

		if (biezacaRunda != 1 && GameManager.IsPaused ())
			GameManager.StartOrResumeGame();

		GameManager.ActiveInterface (true);
    }

    void SprawdzCzyKoniecRundy() {
        // Called after each reaction, so the round closes as soon as the fourth player has
        // reacted, without waiting for the timer.
        if (Gracz[1].dezaktywacja && Gracz[2].dezaktywacja && Gracz[3].dezaktywacja && Gracz[0].dezaktywacja)
			StartCoroutine_Auto(ZakonczRunde());
    }

    //----LICZNIK GRACZY--------------
    public void OdliczajCzasyGraczy() {
        // stoper advances by Time.deltaTime per call, and only during w_trakcie. A CPU reacts on
        // the first call where stoper exceeds its drawn time (for example 1.70 s). During a shark
        // turn these timed CPU reactions are held back.
        if (stan_gry != stan_rozgrywki.w_trakcie)
            return;

        stoper += Time.deltaTime;

        for (int x = 0; x < 4; x++) {
            if (!Gracz[x].dezaktywacja && Gracz[x].jestCPU == true && stoper > Gracz[x].wylosowany_czas && !bobber.CzyTuraRekina())
                Reakcja(x);
        }
    }
    //----Falstart--------------
    public void FalstartCPU() {
        // Picks any slot at random and does nothing if that slot is human or has already reacted
        // this round, so a false start can only come from a CPU that has not.
        int i = Random.Range(0, Gracz.Length);

        if (!Gracz[i].jestCPU || Gracz[i].dezaktywacja) 
            return;

        // int Random.Range excludes the top value, so a CPU false-starts only when k is 0: odds of
        // 1 in 2 at difficulty 0 and 1 in 7 at difficulty 1. Reakcja then judges it by the
        // bobber's state like any reaction.
        int k = Random.Range(0, (int)(GameManager.GetCpuDifficult()*5) + 2);
        if (k > 0) 
            return;

        Reakcja(i);
    }
    //---------------------------

    void OnTimerEnd() {
        // Ends the round even if some players have not reacted; DezaktywacjaWszystkichGraczy
        // settles them.
        StartCoroutine_Auto(ZakonczRunde());
    }
    void OnTouchOne0() { Przycisk(0); }
    void OnTouchOne1() { Przycisk(1); }
    void OnTouchOne2() { Przycisk(2); }
    void OnTouchOne3() { Przycisk(3); }
    //----
    void Przycisk(int id){
        // The button sound plays on every press, but only a human slot that has not reacted this
        // round reaches Reakcja.
        AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_button") as AudioClip);

        if (!Gracz[id].jestCPU && !Gracz[id].dezaktywacja)
            Reakcja(id);
    }

    // ---
    void Reakcja(int index) {
        // Outside w_trakcie, presses during the between-round wait or a pause do nothing.
        if (stan_gry != stan_rozgrywki.w_trakcie)
            return;

        Gracz[index].zegar = stoper;
        // Deactivating here limits each player to one reaction per round.
        Gracz[index].dezaktywacja = true;

        // wynik
        if (bobber._state == Bobber.FloatState.branie) // jeśli czas zgadza się z oczekiwaniem - załóż że gracz(cpu) złapał rybę
        {

            // Reacting in the branie state normally scores by catch order, with Rod_Jump 2.5 s
            // after Rod_Take. During a shark turn it costs 5 points and breaks the rod, with
            // Rod_BreakBack 4.1 s later.
            if (bobber.CzyTuraRekina() == false) {
                RozdajPunkty(index);

				StartCoroutine(PolaczAnimacje(Gracz[index].wedka, "Rod_Take", 0));
				StartCoroutine(PolaczAnimacje(Gracz[index].wedka, "Rod_Jump", 2.5f));
            }
            else {
                Porazka(index, 5);  // wci¹gniêcie wêdki

                StartCoroutine(PolaczAnimacje(Gracz[index].wedka, "Rod_Break", 0));
                Gracz[index].rybka.SetActive(false);

                StartCoroutine(PolaczAnimacje(Gracz[index].wedka, "Rod_BreakBack", 4.1f));
            }
        }
        else {   // niepoprawny wynik
            // Reacting outside the branie state costs 1 point.
            Porazka(index, 1);
            StartCoroutine(PolaczAnimacje(Gracz[index].wedka, "Rod_Fail", 0));
        }
        // ---
        SprawdzCzyKoniecRundy();
    }

    void Porazka(int index, int iloscStraconychPunktow) {
		
        Gracz[index].txt = Instantiate(Resources.Load("oTXTanimFail"), Gracz[index].txtSpot.position, Gracz[index].txtSpot.rotation) as GameObject;
        Gracz[index].txt.transform.parent = Gracz[index].txtSpot;
        // This assigns rather than subtracts, so the round's points become exactly minus the
        // penalty.
        Gracz[index].punkty = -iloscStraconychPunktow;
		
        AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_fail") as AudioClip);
    }
    void Zwyciestwo(int index) {
		
        Gracz[index].txt = Instantiate(Resources.Load("oTXTanimOK"), Gracz[index].txtSpot.position, Gracz[index].txtSpot.rotation) as GameObject;
        Gracz[index].txt.transform.parent = Gracz[index].txtSpot;
        // Sets the round's points to 1; called only for players who held back through a shark
        // turn.
        Gracz[index].punkty = 1;
		
        AudioManager.PlayClip(Resources.Load("FPG_Fishing_sound_ok") as AudioClip);
    }

    public int PobierzBiezacaRunde() {
        return biezacaRunda;
    }

	public void UpdatePointList() {
        GameManager.UpdateList(Gracz[0].punktyOgolne, Gracz[1].punktyOgolne, Gracz[2].punktyOgolne, Gracz[3].punktyOgolne);
	}

    private void ZakonczGre() {
        // The state guard means repeated calls start the end sequence only once.
        if (stan_gry != stan_rozgrywki.zakonczona) {
            StartCoroutine(ProcesKonczeniaGry());
            stan_gry = stan_rozgrywki.zakonczona;
        }
    }

    IEnumerator ProcesKonczeniaGry() {
        // The winner display and final totals follow 1.5 s after the game ends.
        yield return new WaitForSeconds(1.5f);
        GameManager.ShowWinner ();

        UpdatePointList();
    }

    //-------PUNKTACJA--------------
    IEnumerator WyswietlPunkty(int index, int liczba) {
        // After 1 s the totals are pushed and a points text is spawned, tinted with a texture
        // chosen by slot index.
        yield return new WaitForSeconds(1f);

        UpdatePointList();

        GameObject txtObject;
        txtObject = Instantiate(Resources.Load("prTXTpoints_Fishing"), Gracz[index].txtSpot.position, Gracz[index].txtSpot.rotation) as GameObject;
        PointsTXT txtScript = txtObject.GetComponent<PointsTXT>();

        Texture txtImage = null;
        switch (index) {
            case 0: txtImage = Resources.Load("txt_RED_map") as Texture;
                break;
            case 1: txtImage = Resources.Load("txt_BLUE_map") as Texture;
                break;
            case 2: txtImage = Resources.Load("txt_GREEN_map") as Texture;
                break;
            case 3: txtImage = Resources.Load("txt_GOLD_map") as Texture;
                break;
        }
        //--- zmiana kolorow trzech elementów ---
        if (liczba > 0) {
            txtScript.PokazPlus();
            txtScript.myTrDigit1anim.transform.FindChild("cyfra_plus").renderer.material.mainTexture = txtImage;
        }
        if (liczba < 0) {
            txtScript.PokazMinus();
            txtScript.myTrDigit1anim.transform.FindChild("cyfra_minus").renderer.material.mainTexture = txtImage;
            // Negates liczba for display, since the minus sign is shown separately: -5 becomes -5
            // - (-10) = 5. A 0 shows neither sign.
            liczba = liczba - (2 * liczba);
        }

        txtScript.pokazWynik(1, liczba, 0, 0);
        // The digit child is tinted only if one exists for that value.
        if (txtScript.myTrDigit1anim.transform.FindChild("cyfra_" + liczba)!=null)
		txtScript.myTrDigit1anim.transform.FindChild("cyfra_" + liczba).renderer.material.mainTexture = txtImage;
    }
    //---
    public void RozpocznijOdliczanie() {
        GameManager.ResetTimer(czasNaReakcje);
    }

    #region Klasa_gracza
    /// <summary>
    /// Per-slot round state; punkty holds this round's result until PrzydzielPunkty adds it to
    /// punktyOgolne and zeroes it.
    /// </summary>
    public class gracz {
        public int id;
        public int punktyOgolne = 0;
        public int punkty = 0;

        /// <summary>
        /// True once the player has reacted or been settled this round; AktywacjaWszystkichGraczy
        /// clears it when play opens.
        /// </summary>
        public bool dezaktywacja = false;
        public bool jestCPU = false;

        public GameObject wedka;
        public GameObject rybka;
        public GameObject rybkaSkala;

        public Transform txtSpot;

        /// <summary>
        /// zegar stores stoper at the moment of reaction; wylosowany_czas is the CPU's drawn
        /// reaction time in seconds.
        /// </summary>
        public float zegar;
        public float wylosowany_czas;

        public GameObject txt; //text ponad graczem w Runnde
        public Transform przycisk;
    }
    #endregion
};
