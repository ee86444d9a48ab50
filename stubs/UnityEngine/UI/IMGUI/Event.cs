// Stand-in for UnityEngine.Event (an immediate-mode GUI event): a plain holder; no GUI events occur.
namespace UnityEngine
{
    public partial class Event
    {
    }
}
