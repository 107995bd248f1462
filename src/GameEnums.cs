namespace Assets.Scripts
{
    public enum Languages { none, PT_BR, EN_EUA }

    public enum GameState { None, PreStart, StartBattle, PlayerTurn, EnemyTurn, WinBattle, Lose, Victory }

    public enum DeckPiles { Deck, DrawPile, DiscardPile }

    public enum PossibleSlots { None, Weapon, Shield }

    /// <summary>Each name is also the Hit VFX animator state that HitVFXObject plays.</summary>
    public enum HitVFXStates { RedHit, BrightBlueHit, CritHit, InstantDeath }
}
