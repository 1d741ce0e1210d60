/*
 * Keeps a fixed table of eight avatars, one for each AvatarType value 0 to 7, each with a taken
 * flag that players set when they claim one and clear when they release it. Lookups scan the table
 * in order and return the first match, or log a warning and return null.
 */
using UnityEngine;

[System.Serializable]
public class Avatar
{
    public bool _taken;
    /// <summary>
    /// Defaults to None, which Player.HasAvatar treats as having no avatar.
    /// </summary>
    public AvatarType Type = AvatarType.None;

    public bool Taken
    {
        get { return this._taken; }
        set { this._taken = value; }
    }
}

public class AvatarManager : Singleton<AvatarManager>
{
    public Avatar[] AvatarList = new Avatar[8];

    public const string PathToAvatars = "postacie/";

    protected AvatarManager()
    {
        for (int i = 0; i < 8; i++)
        {
            this.AvatarList[i] = new Avatar();
            this.AvatarList[i].Type = (AvatarType)i;
        }
    }

    public static Avatar GetAvatarById(int id)
    {
        foreach(Avatar avatar in Instance.AvatarList)
        {
            if ((int)avatar.Type == id)
                return avatar;
        }

        DebugLayer.SendWarning("can't find avatar with id: " + id, DebugLayer.MessagePriority.LEVEL_ALL);

        return null;
    }

    public static Avatar GetAvatarByType(AvatarType type)
    {
        foreach (Avatar avatar in Instance.AvatarList)
        {
            if (avatar.Type == type)
                return avatar;
        }

        DebugLayer.SendWarning("can't find avatar with type: " + type, DebugLayer.MessagePriority.LEVEL_ALL);

        return null;
    }

    public static Avatar GetFirstFreeAvatar()
    {
        // Scans in table order, so the lowest free type is handed out first.
        foreach (Avatar avatar in Instance.AvatarList)
        {
            if (avatar.Taken == false)
                return avatar;
        }

        DebugLayer.SendWarning("can't find free avatar", DebugLayer.MessagePriority.LEVEL_ALL);

        return null;
    }

    public static AvatarType GetAvatarForTd(TdPlayerType tdPlayer)
    {
        switch (tdPlayer)
        {
            case TdPlayerType.Astronaut:
                return AvatarType.Astronaut;
		case TdPlayerType.Alien:
                return AvatarType.Alien;
		case TdPlayerType.Rabbit:
			return AvatarType.Rabbit;
		case TdPlayerType.Turtle:
			return AvatarType.Turtle;
		case TdPlayerType.Lara:
                return AvatarType.Lara;
            case TdPlayerType.Nurse:
                return AvatarType.Nurse;
            case TdPlayerType.Pirate:
                return AvatarType.Pirate;
            case TdPlayerType.Elephant:
                return AvatarType.Elephant;
            // Any TdPlayerType not listed falls back to Lara.
            default:
                return AvatarType.Lara;
        }
    }
}
