/// <summary>
/// Client game state as an int-backed enum: active (0), winner (1) or loser (2).
/// </summary>
public enum EClientGameState
{
    k_EClientGameActive = 0,
    k_EClientGameWinner = 1,
    k_EClientGameLoser = 2,
}
