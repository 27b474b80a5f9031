using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using drarotor.pawn.Classes;

namespace drarotor.pawn.ViewModels
{
    /// <summary>
    /// Keeps the full bank list and shows a filtered subset, updated in place by removing and
    /// inserting single items rather than rebuilt.
    /// </summary>
    public class FilteredSbpBankGroupVM : SbpBankGroupVM
    {
        public IList<SbpBankVM> AllBanks { get; }

        public FilteredSbpBankGroupVM(string name, int sortOrder, IEnumerable<SbpBankVM> banks) : base(name, sortOrder, banks)
        {
            // Copies the group's banks once, after the base constructor; filtering removes items
            // from the group itself but always reads from this copy, so hidden banks can return.
            AllBanks = new List<SbpBankVM>(this);
        }

        /// <summary>Применяет фильтр к списку групп банков
        /// </summary>
        public static bool ApplyFilter(
            ObservableCollection<FilteredSbpBankGroupVM> filteredGroups, 
            IList<FilteredSbpBankGroupVM> allGroups, string filterText, 
            Func<SbpBankVM, string, bool> filterFn)
        {
            filterText = filterText?.Trim() ?? string.Empty;

            // Ищем группы, в которых есть банки, соответствующие фильтру
            var newFilteredGroups = allGroups.Where(g => g.ApplyFilter(filterText, filterFn)).ToList();
            // Собираем индексы прошлых групп, которых нет в новом списке
            var newGroupsDict = newFilteredGroups.ToDictionary(g => g.Name, StringComparer.OrdinalIgnoreCase);
            var groupsToRemove = filteredGroups.Select((g, i) => (g, i))
                .Where(p => !newGroupsDict.ContainsKey(p.g.Name)).Select(p => p.i).Reverse().ToList();
            // Убираем группы, которых нет в новом списке (в порядке убывания индекса, чтобы не запутаться в сдвигах)
            foreach (var i in groupsToRemove)
                filteredGroups.RemoveAt(i);

            // Built after removal, so groups already shown stay where they are and only missing
            // ones are inserted by SortOrder.
            var oldGroupsDict = filteredGroups.ToDictionary(g => g.Name, StringComparer.OrdinalIgnoreCase);
            // Вставляем новые группы
            foreach (var g in newFilteredGroups)
                if (!oldGroupsDict.ContainsKey(g.Name))
                    filteredGroups.AddSorted(g, (g1, g2) => g1.SortOrder.CompareTo(g2.SortOrder));

            // True when at least one group has a matching bank.
            return filteredGroups.Count > 0;
        }

        /// <summary>
        /// Применяет фильтр к банкам группы на основе фильтра на уровне представления
        /// </summary>
        /// <param name="filterText"> Текст фильтра </param>
        /// <param name="filterFn"> Функция фильтрации объекта, можно указать
        /// для делегирования фильтрации фильтру вьюхи </param>
        public bool ApplyFilter(string filterText, Func<SbpBankVM, string, bool> filterFn)
        {
            var newBanksList = AllBanks.Where(b => filterFn(b, filterText)).ToList();
            // Duplicate VendorBankId values, ignoring case, make this throw.
            var newBanksDict = newBanksList.ToDictionary(b => b.VendorBankId, StringComparer.OrdinalIgnoreCase);
            // Удаляем элементы, которые не соответствуют новому фильтру (проходим в обратном порядке, чтобы не запутаться в сдвигах)
            var bankIndicesToRemove = this
                .Select((b, i) => (b, i))
                .Where(p => !newBanksDict.ContainsKey(p.b.VendorBankId))
                .Select(p => p.i).Reverse().ToList();
            foreach (var i in bankIndicesToRemove)
                RemoveAt(i);
            var oldBanksDict = this
                .Select((b, i) => (b, i))
                .ToDictionary(p => p.b.VendorBankId, p => p.i, StringComparer.OrdinalIgnoreCase);
            // Добавляем отсутствующие новые банки в нужное место
            foreach (var b in newBanksList)
                if (!oldBanksDict.ContainsKey(b.VendorBankId))
                    this.AddSorted(b, (b1, b2) => b1.SortOrder.CompareTo(b2.SortOrder));
            return Count > 0;
        }
    }
}
