/// <summary>
/// How far one stage of the module's start-up has gone.
/// </summary>
internal enum Progress
{
    NotStarted,
    Started,
    Finished
}
