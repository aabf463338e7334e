/// <summary>
/// Lets Utility.SplitCamelCase be called on a string directly.
/// </summary>
public static class StringExtensions
{
    public static string SplitCamelCase(this string input) => Utility.SplitCamelCase(input);
}
