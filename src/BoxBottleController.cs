/// <summary>
/// The bottle control of a boxed model: off while on the card, on off it.
/// </summary>
public class BoxBottleController : BottleController
{
    public void setOnCard(bool isOnCard)
    {
        SetBottleControllerEnable(!isOnCard);
    }
}
