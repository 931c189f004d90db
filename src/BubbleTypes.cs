/// <summary>
/// Kinds of bubble a character can show, either an idea or speech.
/// </summary>
public enum BubbleTypes
{
    Idea,
    Speech
}
