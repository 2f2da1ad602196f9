/*
 * Holds one workflow request row, with names, status and type text in E and A variants, and fills
 * display fields from them. initLanguage walks a list in place and, depending on the app's layout
 * direction, copies either the E or the A status and type text into Status and RequestType and
 * shortens the matching employee name into EmployeeName; it returns the same list.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using UXDivers.Artina.Shared;

namespace LanleRa
{
   public class Requests
    {
        public int ID { get; set; }
        public int RequestID { get; set; }       
        public int EmployeeShortNo { get; set; }
        public string RequestedEmployeeE { get; set; }
        public string RequestedEmployeeA { get; set; }       
        public int ApplicationNo { get; set; }
        public int WorkFlowTypeID { get; set; }       
        public DateTime? RequestDate { get; set; }
        public string WorkFlowSubTypeE { get; set; }
        public string WorkFlowSubTypeA { get; set; }
        public string WorkFlowTypeE { get; set; }
        public string WorkFlowTypeA { get; set; }
        public int WorkFlowStatusID { get; set; }
        public string EDisplayValue { get; set; }
        public string ADisplayValue { get; set; }
        public int TotalValue { get; set; }
        public string EmployeeName { get; set; }
        public string Status { get; set; }
        public string RequestType { get; set; }

        /// <summary>
        /// Changes the passed list in place and returns the same reference; an empty list comes
        /// back unchanged, and a null list or a null name on an item throws NullReferenceException.
        /// </summary>
        public static List<Requests> initLanguage(List<Requests> LstRequest)
        {
            for (int i = 0; i < LstRequest.Count; i++)
            {
                 // Left-to-right selects the E fields; any other direction selects the A fields.
                 // The direction is read again for each item.
                 if (Settings.LayoutDirectionService.LayoutDirection == LayoutDirection.LeftToRight)
                    {
                        string[] EmployeeFullName = LstRequest[i].RequestedEmployeeE.Split(' ');
                        // Keeps the first and last word. "X Y Z" gives "X Z", and a one-word "X"
                        // stays "X". A trailing space gives a name ending in a space, because
                        // Split returns an empty last entry.
                        LstRequest[i].EmployeeName = EmployeeFullName.Length > 1 ? EmployeeFullName[0] + " " + EmployeeFullName[EmployeeFullName.Length - 1] : EmployeeFullName[0];
                     LstRequest[i].Status = LstRequest[i].EDisplayValue;
                     LstRequest[i].RequestType = LstRequest[i].WorkFlowTypeE;
                    }
                    else
                    {
                        // Same first-and-last-word shortening as the other branch, applied to the
                        // A name.
                        string[] EmployeeFullName = LstRequest[i].RequestedEmployeeA.Split(' ');
                        LstRequest[i].EmployeeName = EmployeeFullName.Length > 1 ? EmployeeFullName[0] + " " + EmployeeFullName[EmployeeFullName.Length - 1] : EmployeeFullName[0];
                     LstRequest[i].Status = LstRequest[i].ADisplayValue;
                     LstRequest[i].RequestType = LstRequest[i].WorkFlowTypeA;
                    }
            }
            return LstRequest;
        }
    }
}
