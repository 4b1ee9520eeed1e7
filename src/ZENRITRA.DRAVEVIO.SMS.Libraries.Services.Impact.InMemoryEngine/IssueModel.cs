/*
 * Pairs an issue name and sub-issue name with nullable severity and type codes and four nullable
 * SIM_ values. No field is required.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    using System;
    
    public class IssueModel
    {
        public string Issue { get; set; }
        public string SubIssue { get; set; }
        public Nullable<int> SIM_Severity { get; set; }
        public Nullable<int> SIM_Type { get; set; }
        public Nullable<double> SIM_1 { get; set; }
        public Nullable<double> SIM_2 { get; set; }
        public Nullable<double> SIM_3 { get; set; }
        public Nullable<double> SIM_4 { get; set; }
    }
}
