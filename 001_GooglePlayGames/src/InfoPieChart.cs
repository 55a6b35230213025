using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The team info chart: the team's name and its average strength, agility and intelligence, each
/// with its share of the whole.
/// </summary>
public class InfoPieChart : MonoBehaviour
{
    [SerializeField]
    private Text teamNameText;

    [SerializeField]
    private Text statsText;

    public void SetPieChart(string teamName, int strength, int agility, int intelligence)
    {
        float total = Mathf.Max(1, strength + agility + intelligence);

        teamNameText.text = teamName;
        statsText.text = string.Format("STR {0} ({1:p0})  AGI {2} ({3:p0})  INT {4} ({5:p0})",
            strength, strength / total, agility, agility / total, intelligence, intelligence / total);
    }
}
