namespace DataLedLibrary
{
    /// <summary>
    /// LED 看板显示实际称量：物料、重量、批次
    /// </summary>
    public delegate void DelegateRealTimeActualWeight(string MaterialNo, decimal MaterialWeight, int Batch);
}
