/*
 * Enumerations for date source, sales or purchase side, KSeF environment and AccDocStatus. Only
 * EnumHelper and AccDocStatus set explicit values.
 */
namespace FenvaLin.Helpers
{
    public enum DateSource
    {
        KsefIssueDate,
        IssueDate,
        OperationDate
    }
    
    public enum EnumHelper
    {
        Sales = 0,
        Purchase = 1
    }

    public enum KsefEnvironment { TEST, DEMO, PROD }    

    public enum AccDocStatus
    {
        Register = 0,
        InBuffer = 1
    }

}
