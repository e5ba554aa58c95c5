namespace QuaneRen.MP2003.CommonUnits.PresenterManagement
{
    /// <summary>
    /// Compares two rows by the column with the given index.
    /// </summary>
    public delegate int GridComparison<T>(T x, T y, int columnIndex);
}
