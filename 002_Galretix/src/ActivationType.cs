/// <summary>
/// The start-up state UISystemModel.ActivationOnStart applies to a panel.
/// </summary>
public enum ActivationType
{
    NONE,
    STAY,
    HIDE,
    ACTIVE,
    DEACTIVE
}
