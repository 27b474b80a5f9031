/*
 * Reads a build timestamp given to an assembly attribute as UTC, and offers static lookups that
 * return it as UTC or shifted three hours; both return null when the attribute is absent.
 */
using System;
using System.Globalization;
using System.Reflection;

[AttributeUsage(AttributeTargets.Assembly)]
class BuildDateAttribute : Attribute
{
	public DateTime BuildDateUtc { get; }

	/// <summary>
	/// ParseExact throws when the text does not match the fourteen-digit pattern exactly.
	/// </summary>
	public BuildDateAttribute(string value)
	{
		// Ожидаем формат yyyyMMddHHmmss и трактуем как UTC
		BuildDateUtc = DateTime.SpecifyKind(
			DateTime.ParseExact(
				value,
				"yyyyMMddHHmmss",
				CultureInfo.InvariantCulture,
				DateTimeStyles.None),
			DateTimeKind.Utc);
	}

	public static DateTime? GetBuildDateUtc(Assembly assembly = null)
	{
		// A null argument falls back to the assembly containing this class.
		var attribute = (assembly ?? Assembly.GetExecutingAssembly())
			.GetCustomAttribute<BuildDateAttribute>();
		return attribute?.BuildDateUtc;
	}

	public static DateTime? GetBuildDateMsk(Assembly assembly = null)
	{
		// Конвертация времени сборки из UTC в московское (UTC+3)
		var utc = GetBuildDateUtc(assembly);
		return utc?.AddHours(3);
	}
}
