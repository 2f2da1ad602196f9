namespace LanleRa
{
    /// <summary>
    /// The request type codes the server gives each request.
    /// </summary>
    public enum RequestTypes
    {
        AnnualLeaveRequest = 1,
        SickLeaveRequest = 2,
        OtherLeaveRequest = 3,
        PermissionRequest = 21,
        OtherHumanResourceRequest = 32,
        OfficialDutyRequest = 43,
        CertificateRequest = 54
    }
}
