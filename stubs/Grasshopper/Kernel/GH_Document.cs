// Stands in for Grasshopper's GH_Document: the objects of a definition, solved upstream first,
// with its file path and scheduled solutions. Grasshopper runs a scheduled solution from its UI
// timer; here the host calls RunScheduledSolution.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Grasshopper.Kernel
{
  public partial class GH_Document
  {
    public delegate void GH_ScheduleDelegate(GH_Document doc);

    private readonly List<(DateTime Due, GH_ScheduleDelegate Callback)> _schedule = new List<(DateTime, GH_ScheduleDelegate)>();

    public List<GH_DocumentObject> Objects { get; } = new List<GH_DocumentObject>();
    public string FilePath { get; set; }

    public bool AddObject(GH_DocumentObject obj, bool update)
    {
      if (Objects.Contains(obj)) return false;
      obj.Document = this;
      Objects.Add(obj);
      obj.AddedToDocument(this);
      return true;
    }

    private static IEnumerable<GH_ActiveObject> Upstream(GH_ActiveObject obj) =>
      obj.Inputs.SelectMany(p => p.Sources).Select(s => ((IGH_ParamData)s).Owner ?? (GH_ActiveObject)s);

    internal void Expire(GH_ActiveObject obj)
    {
      if (obj.Expired) return;
      obj.Expired = true;
      foreach (var down in Objects.OfType<GH_ActiveObject>().Where(o => Upstream(o).Contains(obj)).ToList()) Expire(down);
    }

    public void NewSolution(bool expireAllObjects)
    {
      if (expireAllObjects) foreach (var o in Objects.OfType<GH_ActiveObject>()) o.Expired = true;
      foreach (var o in Objects.OfType<GH_ActiveObject>().ToList()) Solve(o);
    }

    private void Solve(GH_ActiveObject obj)
    {
      if (!obj.Expired) return;
      obj.Expired = false;
      foreach (var up in Upstream(obj)) Solve(up);
      obj.ComputeData();
    }

    public void ScheduleSolution(int delay, GH_ScheduleDelegate callback) =>
      _schedule.Add((DateTime.UtcNow.AddMilliseconds(delay), callback));

    /// <summary>Waits for the earliest scheduled solution, runs its callback and solves what
    /// expired. False when nothing is scheduled.</summary>
    public bool RunScheduledSolution()
    {
      if (_schedule.Count == 0) return false;
      var next = _schedule.OrderBy(s => s.Due).First();
      _schedule.Remove(next);
      var wait = next.Due - DateTime.UtcNow;
      if (wait > TimeSpan.Zero) Thread.Sleep(wait);
      next.Callback?.Invoke(this);
      NewSolution(false);
      return true;
    }
  }
}
