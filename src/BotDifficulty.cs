/// <summary>
/// Three difficulty levels, Easy to Hard; an unset field defaults to Easy.
/// </summary>
public enum BotDifficulty
{
	Easy,
	Medium,
	Hard
}
