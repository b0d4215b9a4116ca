/// <summary>
/// Holds two internal string constants and has no other members.
/// </summary>
internal class ProcessedByFody
{
    internal const string FodyVersion = "4.2.1.0";
    internal const string Costura = "3.3.3.0";
}
