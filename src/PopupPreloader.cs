/// <summary>
/// A loading popup that shows only a translated loading label.
/// </summary>
public class PopupPreloader : BasePopup
{
    protected override void Translate(IEvent @event = null)
    {
        base.Translate(@event);
        Labels["Loading"].text = Translator.Translate("loading");
    }
}
