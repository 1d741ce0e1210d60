using UnityEngine;

/// <summary>
/// Панель сборки плана сражения.
/// </summary>
public class PlanningPanel : MonoBehaviour
{

    /// <summary>
    /// Озвращает данные игрока
    /// </summary>
    /// <returns>Данные игрока</returns>
    public TDPlayer GetPlayerData()
    {
        return this.Panel.PlayerData;
    }

    /// <summary>
    /// Камера, рисующая панель
    /// </summary>
    public Camera MyCamera;

    /// <summary>
    /// Панель, на которую грузится.
    /// </summary>
    public CornerPanel Panel;

    /// <summary>
    /// GUI, принимающий решение об освобождении
    /// </summary>
    public GuiCorner MyGuiCorner;

    /// <summary>
    /// Главная панель.
    /// </summary>
    public BaseInventory Inventory;

    /// <summary>
    /// Обновляет состояние панели.
    /// </summary>
    public void UpdateInventory()
    {
        if (this.Inventory != null)
        {
            this.Inventory.UpdateState();
        }
    }


    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Собока треков для этой панели
    /// </summary>
    public TrackButtons[] Tracks;

    /// <summary>
    /// Активный трек
    /// </summary>
    private int Track = 0;


    public void HideLoses()
    {
        foreach (TrackButtons TB in Tracks)
        {
            TB.HideLoses();
        }
    }

    public void HideGhosts()
    {
        foreach (TrackButtons TB in Tracks)
        {
            TB.HideGhosts();
        }
    }



    /// <summary>
    /// Получить трек, исходя из направления
    /// </summary>
    /// <param name="color">Цвет игрока-соперника</param>
    /// <returns>Кнопка трека с этим игроком</returns>
    public TrackButtons GetTrackInDirection(PlayerColor color)
    {
        foreach (TrackButtons TB in Tracks)
        {
            if (TB.AttackDirection == color)
            {
                return TB;
            }
        }
        // Returns the first track facing that color, or null if none does.
        return null;
    }

    /// <summary>
    /// Вернуть игрока, против которого идет активный трек
    /// </summary>
    /// <returns>Цвет игрока, против которого идет трек</returns>
    public PlayerColor GetPlayerForActiveTrack()
    {
        // Until a unit is sent, Track is 0, so this is the first track; an empty Tracks throws.
        return Tracks[Track].AttackDirection;
    }

    public PlayerColor GetPlayerForTrack(int TrackId)
    {
        return Tracks[TrackId].AttackDirection;
    }

    /// <summary>
    /// Освобождаем все треки
    /// </summary>
    public void UnselectAll()
    {
        foreach (TrackButtons TB in Tracks)
        {
            TB.UnselectAll();
        }
    }

    /// <summary>
    /// Возвращение кнопены в состояние до сборки отряда
    /// </summary>
    /// <param name="Count">Количество</param>
    public void OnSendBackUnit(int Count)
    {
        // Units go back to the track of the last send, whichever kind was sent last; if the last
        // kind is neither bomber nor fighter, nothing is returned and the ready state is
        // unchanged.
        if (LastSentUnit == TdObject.tdoBomber)
        {
            this.OnBomberBack(Count);
        }
        else if (LastSentUnit == TdObject.tdoFighter)
        {
            this.OnFighterBack(Count);
        }
    }

    /// <summary>
    /// Последний объект, отосланный в бой.
    /// </summary>
    private TdObject LastSentUnit;

    public void OnSendBomber(int track, int Count)
    {
        // Track is stored before use so that a later give-back and GetPlayerForActiveTrack refer
        // to this same track; an index outside Tracks throws.
        this.Track = track;
        Tracks[Track].TakeBombers(Count);
        LastSentUnit = TdObject.tdoBomber;
        // Every change to the plan clears readiness, so the player must confirm again.
        this.MyGuiCorner.Driver.SetUnready();
    }

    public void OnSendFighter(int track, int Count)
    {
        this.Track = track;
        Tracks[Track].TakeFighters(Count);
        LastSentUnit = TdObject.tdoFighter;
        this.MyGuiCorner.Driver.SetUnready();
    }

    public void OnBomberBack(int UnitCount)
    {
        // Uses the track of the last send, not one passed in.
        Tracks[Track].GivebackBombers(UnitCount);
        this.MyGuiCorner.Driver.SetUnready();
    }

    public void OnFighterBack(int UnitCount)
    {
        Tracks[Track].GiveBackFighters(UnitCount);
        this.MyGuiCorner.Driver.SetUnready();
    }

    /// <summary>
    /// Обновить числа на треках
    /// </summary>
    /// <param name="playerDef">Описание игрока</param>
    public void UpdateTracksFor(TdPlayerDef playerDef)
    {
        foreach (TrackButtons TB in Tracks)
        {
            // Groups is indexed by the opponent's color and Objects by unit kind, both cast to
            // int, so these enums must match those array layouts.
            Group Gr = playerDef.Groups[(int)TB.AttackDirection];
            TB.BombersNo = Gr.Objects[(int)TdObject.tdoBomber].Count;
            TB.FightersNo = Gr.Objects[(int)TdObject.tdoFighter].Count;
            // The counts are only stored above; this call shows them.
            TB.UpdateNumbers();
        }
    }

    /// <summary>
    /// Обновить числа на треках
    /// </summary>
    public void UpdateNumbersOnTrack()
    {
        foreach (TrackButtons TB in Tracks)
        {
            TB.UpdateNumbers();
        }
    }
}
