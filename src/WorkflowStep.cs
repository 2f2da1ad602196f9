/*
 * Carries one workflow step's person, status and dates, with E- and A-suffixed name and status
 * variants; initLanguage fills the shared EmployeeName and Status from whichever set matches the
 * app's layout direction, using the E variants for left-to-right and the A variants otherwise.
 */
using System;
using System.Collections.Generic;
using UXDivers.Artina.Shared;

namespace LanleRa
{
    public class WorkflowStep
    {

        public int EmployeeShortNo { get; set; }
        public string FullNameE { get; set; }
        public string FullNameA { get; set; }

        public int StautsID { get; set; }
        public string StatusE { get; set; }
        public string StatusA { get; set; }
        public DateTime?  RequestDate { get; set; }
        public DateTime? ActionDate { get; set; }
        public string Remarks { get; set; }

        /// <summary>
        /// Derived display fields, left unset until initLanguage fills them from the E or A
        /// variants.
        /// </summary>
        public string EmployeeName { get; set; }
        public string Status { get; set; }




        /// <summary>
        /// Works in place on each element and returns the same list; an empty list comes back
        /// unchanged.
        /// </summary>
        public static List<WorkflowStep> initLanguage(List<WorkflowStep> LstWorkflow)
        {

            for (int i = 0; i < LstWorkflow.Count; i++)
            {
                if (Settings.LayoutDirectionService.LayoutDirection == LayoutDirection.LeftToRight)
                {
                    string[] LstName = LstWorkflow[i].FullNameE.Split(' ');
                    // Keeps only the first and last words, so "Ali Hassan Saleh" becomes "Ali
                    // Saleh"; a one-word name appears once.
                    LstWorkflow[i].EmployeeName = LstName.Length > 1 ? LstName[0] + " " + LstName[LstName.Length - 1] : LstName[0];
                    LstWorkflow[i].Status = LstWorkflow[i].StatusE;
                }
                else
                {
                    string[] LstName = LstWorkflow[i].FullNameA.Split(' ');
                    LstWorkflow[i].EmployeeName = LstName.Length > 1 ? LstName[0] + " " + LstName[LstName.Length - 1] : LstName[0];
                    LstWorkflow[i].Status = LstWorkflow[i].StatusA;
                }
              

            }

            // The caller's list object itself, not a copy.
            return LstWorkflow;



        }

    }
}
