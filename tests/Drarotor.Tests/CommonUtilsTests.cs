/*
 * Pins down the shared helpers by example: phone normalising and formatting, amount formatting,
 * sorted insertion and partitioning, an async lock, a TimeSpan JSON converter and exception
 * message building. Each fact stands alone and compares exact strings or values, so a change in
 * separators, rounding or prefixes fails here first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Drarotor.Pawn.Common;
using drarotor.pawn.Dto;
using Xunit;

namespace Drarotor.Tests
{
	public class CommonUtilsTests
	{
		[Fact]
		public void PhoneUtils_NormalizesAndFormats()
		{
			// A leading +7 or 8 and all formatting are dropped; anything not leaving exactly ten
			// digits gives null, such as eleven digits starting with 1, nine digits or twelve
			// digits, as do plain text and null.
			Assert.Equal("9123456789", "+7 (912) 345-67-89".ToNormalizedPhone());
			Assert.Equal("9123456789", "8 912 345 67 89".ToNormalizedPhone());
			Assert.Equal("9123456789", "912-345-67-89".ToNormalizedPhone());
			Assert.Null("19123456789".ToNormalizedPhone());
			Assert.Null("912345678".ToNormalizedPhone());
			Assert.Null("+7 (912) 345-67-890".ToNormalizedPhone());
			Assert.Null("телефон".ToNormalizedPhone());
			Assert.Null(((string)null).ToNormalizedPhone());
			Assert.Equal("+7 (912) 345-67-89", "89123456789".ToFormattedPhone());
			Assert.Equal("79123456789", "9123456789".ToFormattedPhone(PhoneUtils.DefaultShortFormat));
			// Passing true drops the plus sign as well as the spaces and brackets.
			Assert.Equal("+7912", PhoneUtils.FilterPhone(" +7 (912)", false));
			Assert.Equal("7912", PhoneUtils.FilterPhone(" +7 (912)", true));
		}

		[Fact]
		public void DtoExtensions_NormalizeAndDisplayPhoneAndPartner()
		{
			// The Dto extensions keep the same ten-digit rule, but GetDisplayPhone returns text
			// that is not a phone unchanged, and a partner code must come out as exactly ten
			// digits.
			Assert.Equal("9123456789", "+7 (912) 345-67-89".GetNormalizePhone());
			Assert.Equal("9123456789", "89123456789".GetNormalizePhone());
			Assert.Null("12345".GetNormalizePhone());
			Assert.Null("  ".GetNormalizePhone());
			Assert.Equal("+7 (912) 345-67-89", "8 912 345 67 89".GetDisplayPhone());
			Assert.Equal("не телефон", "не телефон".GetDisplayPhone());
			Assert.Equal("79123456789", "89123456789".GetNormalizePhoneWithPrefix());
			Assert.Equal("1234567890", " 123-456 7890 ".GetNormalizePartner());
			Assert.Null("123456789".GetNormalizePartner());
		}

		[Fact]
		public void FormatUtils_FormatsAmounts()
		{
			// A space separates thousands and a dot the fraction; two places are rounded by
			// default, so 9.999 gives 10.00, while round: false cuts it to 9.99.
			Assert.Equal("1 234 567.89", FormatUtils.Amount(1234567.891m));
			Assert.Equal("1 234 567.9", FormatUtils.Amount(1234567.9m, skipFractZeros: true));
			Assert.Equal("10.00", FormatUtils.Amount(9.999m));
			Assert.Equal("9.99", FormatUtils.Amount(9.999m, round: false));
			Assert.Equal("1 234", FormatUtils.AmountWholePart(1234.99m));
			Assert.Equal("1 235", FormatUtils.AmountWholePart(1234.99m, round: true));
			Assert.Equal(".34", FormatUtils.AmountFractPart(12.349m));
			Assert.Equal("35", FormatUtils.AmountFractPart(12.349m, addDecimalSeparator: false, round: true));
			Assert.Equal(".5", FormatUtils.AmountFractPart(12.5m, skipZeros: true));
			Assert.Equal("0.250", FormatUtils.ProfitPercent(0.25m));
			Assert.Equal("0.25", FormatUtils.ProfitPercent(0.25m, true));
		}

		[Fact]
		public void CollectionUtils_AddSortedAndPartition()
		{
			var list = new List<int>();
			foreach (var i in new[] { 5, 1, 9, 3, 7, 3, 0, 10 })
				list.AddSorted(i);
			// Ascending order is kept with duplicates side by side; with the reversing comparer, b
			// lands between c and a.
			Assert.Equal(new[] { 0, 1, 3, 3, 5, 7, 9, 10 }, list);

			var desc = new List<string> { "c", "a" };
			desc.AddSorted("b", (x, y) => string.CompareOrdinal(y, x));
			Assert.Equal(new[] { "c", "b", "a" }, desc);
			// ~2 for the absent 2 means it would go at index 2, between 1 and 3, which confirms
			// the list is really sorted.
			Assert.Equal(~2, list.BinarySearch(2));

			// Seven items in parts of three give 3, 3 and 1; an empty source yields no parts.
			var parts = Enumerable.Range(1, 7).Partition(3).Select(p => p.ToArray()).ToArray();
			Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 7 } }, parts);
			Assert.Empty(Enumerable.Empty<int>().Partition(3));
		}

		[Fact]
		public async Task SemaphoreSlimLock_LocksUntilReleasedAndTimesOut()
		{
			using var semLock = new SemaphoreSlimLock();
			// A 50 ms try while the lock is held gives up with Result false; a plain LockAsync
			// stays pending until the first holder is disposed.
			var first = await semLock.LockAsync();
			Assert.True(semLock.IsLocked());

			var timedOut = await semLock.LockAsync(50);
			Assert.False(timedOut.Result);
			timedOut.Dispose(); // не отпускает чужую блокировку
			Assert.True(semLock.IsLocked());

			var second = semLock.LockAsync();
			Assert.False(second.IsCompleted);
			first.Dispose();
			(await second).Dispose();
			Assert.False(semLock.IsLocked());
		}

		[Fact]
		public void JsonTimeSpanConverter_WritesAndReadsConstantFormat()
		{
			var options = new JsonSerializerOptions { Converters = { new JsonTimeSpanConverter() } };
			var json = JsonSerializer.Serialize(new TimeSpan(1, 2, 3, 4), options);
			Assert.Equal("\"1.02:03:04\"", json);
			Assert.Equal(TimeSpan.FromMinutes(90), JsonSerializer.Deserialize<TimeSpan>("\"01:30:00\"", options));
			Assert.Throws<FormatException>(() => JsonSerializer.Deserialize<TimeSpan>("\"90 минут\"", options));
		}

		[Fact]
		public void ExceptionUtils_BuildsSingleMessageAndDiagnosticData()
		{
			// The inner message follows in parentheses and each part ends with a period; a prefix
			// is trimmed and wraps the rest, blank aggregate members are skipped, and a blank
			// message yields null.
			var ex = new InvalidOperationException("Ошибка оплаты.", new Exception("Таймаут"));
			Assert.Equal("Ошибка оплаты. (Таймаут.)", ex.GetSingleMessage());
			Assert.Equal("Запрос. (Ошибка оплаты. (Таймаут.))", ex.GetSingleMessage(" Запрос. "));
			var aggregate = new AggregateException(new Exception("Первая"), new Exception(" "), new Exception("Вторая"));
			Assert.Equal("Первая. Вторая.", aggregate.GetSingleMessage());
			Assert.Null(new Exception("  ").GetSingleMessage());

			// Each chained call adds one entry to the collection under diagnosticData, so two
			// calls leave two.
			var withData = new Exception("x").AddDiagnosticData(this, methodArgs: 1).AddDiagnosticData("Other");
			Assert.Equal(2, Assert.IsAssignableFrom<ICollection<object>>(withData.Data["diagnosticData"]).Count);
		}
	}
}
