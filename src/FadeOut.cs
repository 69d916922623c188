/// <summary>
/// Gives the per-frame alpha decrement initialAlpha * deltaTime / timeFadeOut, so alpha 1, 2
/// seconds and 0.02 second frames give 0.01.
/// </summary>
public class FadeOut
{
    public float initialAlpha;

    public FadeOut(float initialAlpha)
    {
        this.initialAlpha = initialAlpha;
    }

    public float getRate(float timeFadeOut, float deltaTime)
    {
        var rate = timeFadeOut / deltaTime;
        rate = initialAlpha / rate;
        return rate;
    }
}
