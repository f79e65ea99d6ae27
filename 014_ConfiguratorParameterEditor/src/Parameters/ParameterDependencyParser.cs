namespace Configurator.ParameterEditor.Parameters;

/// <summary>
/// Parses visibility expressions; operators only split the terms, the AND/OR logic itself is not
/// evaluated here.
/// </summary>
public static class ParameterDependencyParser
{
    /// <summary>
    /// Method parses string "123:true AND 456:false OR 789:true" to list of parameters (123, 456, 789)
    /// </summary>
    /// <param name="parameter">String to be parsed</param>
    public static List<int> GetDependentIdsByVisibility(string parameter)
    {
        // Spaces are removed first, so "123 : true" parses the same as "123:true"; terms without a
        // leading integer are skipped.
        var resultArray = parameter.Replace(" ", "").Split(["AND", "OR"], StringSplitOptions.None);
        var numbers = new List<int>();
        foreach (string result in resultArray)
        {
            if (int.TryParse(result.Split(':')[0], out int paramId))
            {
                numbers.Add(paramId);
            }
        }

        return numbers;
    }

    /// <summary>
    /// Method parses string "123" to int ,e.g. param Id is in frame config file
    /// </summary>
    /// <param name="parameter">String to be parsed</param>
    public static int GetDependentIdsByVisibilityOnId(string parameter)
    {
        if (int.TryParse(parameter, out int paramId))
        {
            return paramId;
        }

        // Non-numeric text maps to 0, so 0 cannot be told apart from a failed parse.
        return 0;
    }

    /// <summary>
    /// Method parses string "soliditydata AND test OR test1" to list of strings (soliditydata, test, test1)
    /// </summary>
    /// <param name="dependsOnLists">String to be parsed</param>
    public static List<string> GetDependentListNamesByVisibility(string dependsOnLists)
    {
        // Spaces are stripped and operators split with empty entries kept, so "a AND" yields "a"
        // and an empty string.
        return dependsOnLists.Replace(" ", "").Split(["AND", "OR"], StringSplitOptions.None).ToList();
        
    }
}
