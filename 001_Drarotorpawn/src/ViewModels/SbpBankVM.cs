/*
 * View models for SBP bank choice lists. Each bank wraps its raw record with a sort order and a
 * selection flag, and groups collect banks under a name for a grouped list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.ViewModels
{
    public class SbpBankGroupVM : ObservableCollection<SbpBankVM>
    {
        public string Name { get; }

        public int SortOrder { get; }
        
        public SbpBankGroupVM(string name, int sortOrder, IEnumerable<SbpBankVM> banks)
        {
            Name = name;
            SortOrder = sortOrder;
            // Adds banks one at a time, so each Add raises its own collection change.
            foreach (var bank in banks)
                Add(bank);
        }
    }
    
    public class SbpBankVM : PayAccountVM
    {
        bool _isSelect;

        public override bool IsCard => false;
        public override bool IsSbpBank => true;
        public SbpBank RawItem { get; }
        public string VendorBankId => RawItem.VendorBankId;
        public string Name => RawItem.Name;
        public string Bik => RawItem.Bik;
        public int SortOrder { get; }
        public bool IsLast { get; }
        
        public bool IsSelect
        {
            get => _isSelect;
            set => Set(ref _isSelect, value);
        }
        
        public SbpBankVM(SbpBank sbpBank, int sortOrder, bool isLast = false)
        {
            RawItem = sbpBank;
            SortOrder = sortOrder;
            IsLast = isLast;
        }
        
        /// <summary>
        /// Returns a sort key, a heading and the item. Last-used banks get int.MinValue so they
        /// sort first. Other names key by their first non-space character in upper case when it is
        /// a letter or digit (" xbank" gives 'X', 88). Anything else gets int.MaxValue and the
        /// catch-all heading, so it sorts last.
        /// </summary>
        public (int filter, string title, SbpBankVM vm) GetGroupData()
        {
            if (IsLast)
                return (int.MinValue, "Последние", this);
            if (!string.IsNullOrEmpty(Name?.TrimStart()))
            {
                char c1 = Name!.TrimStart()[0];
                if (char.IsLetterOrDigit(c1))
                {
                    char c = char.ToUpperInvariant(c1);
                    return (c, c.ToString(), this);
                }
            }

            return (int.MaxValue, "Другие", this);
        }
    }
}
