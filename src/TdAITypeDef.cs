/// <summary>
/// Bundles one AI type's style settings: three arrays handed to the constructor, plus two numbers
/// defaulting to 0.5 and 0.3.
/// </summary>
public class TdAITypeDef {

    //1 - upgr type 1, 2 - upgr type 2...

    public float[] UpgradeStyle;

    public float[] UnitCountStyle;
    public AIAttackType[] AttackStyle;


    public float FightersForAttack = 0.5f;
    public float DumbAttackProb = 0.3f;

    public TdAITypeDef() { }

    /// <summary>
    /// Keeps the passed arrays themselves, not copies; the empty constructor leaves all three null.
    /// </summary>
    public TdAITypeDef(float[] Upgrade,float[]UnitCount,AIAttackType[]AStyle) {
        this.UpgradeStyle = Upgrade;
        this.UnitCountStyle = UnitCount;
        this.AttackStyle = AStyle;
    }
};
