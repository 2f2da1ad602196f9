/*
 * Holds one month's salary slip: basic and allowance amounts, paid and unpaid days, additions and
 * deductions as SalarySlipType rows in E and A variants with their totals, net salary, passport
 * and residency expiry dates and a month-end leave balance.
 */
using System;
using System.Collections.Generic;

namespace LanleRa
{
public class SalarySlip
    {
        public SalarySlip() { }
        public int EmployeeNo { get; set; }
        public DateTime SalaryMonth { get; set; }
        /// <summary>
        /// These two amounts and NoOfPaidDays are nullable while NoOfUnpaidDays is not, so a
        /// missing paid-day count reads as null but a missing unpaid count reads as 0.
        /// </summary>
        public decimal? BasicSalaryType { get; set; }
        public decimal? AllowancesSalaryType { get; set; }
        public int? NoOfPaidDays { get; set; }
        public int NoOfUnpaidDays { get; set; }
        public int WorkingUnSettledSalaryDays { get; set; }
        public decimal AdvancedAmount { get; set; }
        public string CurrencyEDescription { get; set; }
        public string CurrencyADescription { get; set; }
        public List<SalarySlipType> SalarySlipAdditionE { get; set; }

        public List<SalarySlipType> SalarySlipAdditionA { get; set; }
        public decimal TotalAdditions { get; set; }

        public List<SalarySlipType> SalarySlipDeductionE { get; set; }

        public List<SalarySlipType> SalarySlipDeductionA { get; set; }

        public decimal TotalDeductions { get; set; }
        public decimal NetSalary { get; set; }
        public DateTime? PassportExpiryDate { get; set; }
        public decimal LeaveBalanceAtMonthEnd { get; set; }
        public DateTime? ResidencyExpiryDate { get; set; }
        public string Message { get; set; }

    }
    public class SalarySlipType
    {
        public SalarySlipType() { }
        public string TrxName { get; set; }
        public decimal? Amount { get; set; }
        public string Remarks { get; set; }
    }
    }
