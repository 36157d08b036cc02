/*
 * Response listing per-unit stats as GSItem.UnitIndexStatsData entries read from unitStatList.
 */
using System.Collections.Generic;
using CaldaNex.Data.Equipment;
using Newtonsoft.Json;

namespace CaldaNex.Data.Responses
{
    public class GetUnitStatsResponse : GSResponse
    {
        [JsonProperty("unitStatList")] public List<GSItem.UnitIndexStatsData> UnitStatList { get; set; }
    }
}
