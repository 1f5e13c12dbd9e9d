using System.Collections.Generic;

/// <summary>
/// Criterion for awarding stars.
/// Campaign level completion is evaluated by a number of criteria, like "collect 100% goods" or "time limit is over" eh stuff.
/// To save some memory, bundles of conditions are stored in this class.
/// </summary>
public class StarCriterion {
    /// <summary>
    /// List of conditions are stored as instances of custom condition class.
    /// </summary>
    [XMLBind("condition", XMLBindType.list)]
    public List<VariableCondition> conditions = new List<VariableCondition>();
    
	/// <summary>
	/// Number of stars awarded for stars meeting this criterion completely.
	/// </summary>
	[XMLBind("stars", XMLBindType.single)]
	public int stars_awarded = 1;

	/// <summary>
	/// Text to display in HUD.
	/// </summary>
    [XMLBind("", XMLBindType.single)]
	public string caption = "";
}
