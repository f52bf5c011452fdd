/// <summary>
/// Cache that an Open XML package makes on first use while it saves.
/// </summary>
internal class WriteCache
{
}
