namespace lorlaVel.Connectors.Grid.Common.DM
{
    /// <summary>
    /// A tender the company takes in lorlaVel.
    /// </summary>
    public class Tender
    {
        public string Code { get; set; }
        public TenderCodeType TenderType { get; set; }
    }
}
