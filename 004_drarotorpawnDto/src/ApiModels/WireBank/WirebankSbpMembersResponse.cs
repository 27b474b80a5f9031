using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels.WireBank
{
    /// <summary>
    /// Ответ по запросу вида https://wb.apidocs.pro/wb/price_list/sbppayout/members/
    /// </summary>
    public class WirebankSbpMembersResponse
    {
        /// <summary>
        /// Null when "members" is absent, and an empty array when the list is empty.
        /// </summary>
        [JsonPropertyName("members")] public WirebankSbpMember[] Members { get; set; }
    }
}
