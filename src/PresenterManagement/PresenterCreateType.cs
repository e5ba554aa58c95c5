namespace QuaneRen.MP2003.CommonUnits.PresenterManagement
{
    /// <summary>
    /// Single keeps one presenter per class; Multiple builds a new one on each call.
    /// </summary>
    public enum PresenterCreateType
    {
        Single,
        Multiple
    }
}
