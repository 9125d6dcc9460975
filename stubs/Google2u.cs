// Stand-in for the Google2u runtime interfaces implemented by the generated sheet classes in src/Google2u/.
namespace Google2u
{
    public interface IGoogle2uRow
    {
        string GetStringData(string in_colID);
    }

    public interface IGoogle2uDB
    {
        IGoogle2uRow GetGenRow(string in_RowString);
    }
}
