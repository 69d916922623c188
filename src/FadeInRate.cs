/// <summary>
/// Computes the elapsed fraction of a fade, so initialTime 2 with 0.5 seconds left gives 0.75.
/// </summary>
public class FadeInRate
{
    public float initialTime;

    public FadeInRate(float initialTime)
    {
        this.initialTime = initialTime;
    }

    public float getRate(float TimeFadeIn)
    {
        var rate = (initialTime - TimeFadeIn) / initialTime;
        return rate;
    }
}
