/*
 * Carries a progress percentage, an optional user message and, optionally, the routines updated.
 */
using System.Collections.Generic;
using System.Diagnostics.Metrics;

namespace ObmeLia.Models;

public class RoutineProgressInfo
{
    public int ProgressPercent { get; set; }
    public string? UserMessage { get; set; }

    public IList<API.Requests.RoutineReqModel>? UpdatedRoutines { get; set; }
}
