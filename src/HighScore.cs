/// <summary>
/// Holds one high-score entry: rank, score, name and stars from the constructor, plus Marked, which
/// starts false until set.
/// </summary>
public class HighScore
{
    public HighScore(int rank, int score, string name, int stars)
    {
        this.Rank = rank;
        this.Score = score;
        this.Name = name;
        this.Stars = stars;
    }

    public int Rank { get; set; }
    public int Score { get; set; }
    public string Name { get; set; }
    public int Stars { get; set; }
    public bool Marked { get; set; }
}
