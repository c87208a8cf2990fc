// Stand-in for the DOTween plug-in: Slot.cs only names its namespace.
namespace DG.Tweening { }
