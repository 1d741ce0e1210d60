/// <summary>
/// Counts down the game clock against UnityEngine.Time.time and keeps it correct across pauses and
/// restores from a save. While paused, the remaining seconds sit in GameTimeLeft; while running,
/// only FinishMoment is meaningful. ResumeGameTime and PauseGameTime convert between the two.
/// </summary>
public class TdGameTimeManager
    {
        public float GameTimeLeft = 0;
        public float FinishMoment = 0;
        public float LastSaveMoment = 0;
        public bool Paused = true;

        public TdGameTimeManager()
        {
        }

        public float GetGameTimeLeft()
        {
            if (Paused)
            {
                return GameTimeLeft;
            }
            return FinishMoment - UnityEngine.Time.time;
        }

        /// <summary>
        /// Setting the time always pauses the clock, so ResumeGameTime must follow to start
        /// counting.
        /// </summary>
        public void SetGameTime(float GameTime)
        {
            Paused = true;
            GameTimeLeft = GameTime;
        }

        public float ResumeGameTime()
        {
            A.ssert(Paused, "You can't resume running game");

            if (!Paused)
            {
                return GetGameTimeLeft();
            }

            FinishMoment = UnityEngine.Time.time + GameTimeLeft;

            Paused = false;

            return GameTimeLeft;
        }

        public void PauseGameTime()
        {
            A.ssert(!Paused, "You can't pause stopped game");
            if (Paused)
            {
                return;
            }

            GameTimeLeft = FinishMoment - UnityEngine.Time.time;

            Paused = true;
        }

        public void MarkSave()
        {
            LastSaveMoment = UnityEngine.Time.time;
        }

        /// <summary>
        /// Without ContinueTime, the time left is taken as it was at MarkSave and counted from now:
        /// a finish at 100 and a save at 70 leave 30 seconds from the moment of restore.
        /// </summary>
        public void ContinueGameTimeAfterSave(bool ContinueTime)
        {
            if (Paused)
            {
                A.ssert(false, "game was saved paused!!!");
                // A clock saved while paused is started running instead.
                ResumeGameTime();
                return;
            }

            if (!ContinueTime)
            {
                GameTimeLeft = FinishMoment - LastSaveMoment;
                FinishMoment = UnityEngine.Time.time + GameTimeLeft;

                A.Write("Game restored from save, sec to end: " + GameTimeLeft, 2);
            }
        }
    }
