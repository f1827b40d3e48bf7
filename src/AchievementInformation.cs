/// <summary>
/// Plain data record for one achievement: its identity, text, whether it is finished and a progress
/// value.
/// </summary>
public class AchievementInformation
{
    public string Id { get; set; }

    public string Description { get; set; }

    public string Name { get; set; }

    public bool Finished { get; set; }

    public float PercantageFinished { get; set; }
}
