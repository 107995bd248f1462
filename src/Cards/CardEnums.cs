/*
 * Enumerations for card kinds, actions, skills, targets and colours. Each value's position is its
 * integer, so inserting one shifts those after it.
 */
namespace Assets.Scripts
{
    public enum CardBaseType { Bonus, Action }

    public enum CardActionType { Attack, Defend, Health, Skill }

    public enum CardSkillTypes { Default, Debuff, Buff, Draw }

    public enum CardTarget { Player, AnyEnemy, FrontEnemy, LastEnemy, BiggestEnemy, SmallestEnemy, ALL, ALLEnemies, None }

    /// <summary>Also the index into CardCellView's colours.</summary>
    public enum CardColor { Red, Blue, Green, Yellow, Gray }
}
