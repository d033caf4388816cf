// Stand-in for altaTec.WS.ICamelAgent, the maker's client/server agent. drateTra only declares a
// field of this type (Common.camelAgent) and never calls it, so the type alone is here.
namespace altaTec.WS
{
    public interface ICamelAgent
    {
    }
}
