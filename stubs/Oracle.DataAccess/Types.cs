// Stand-in for Oracle's ODP.NET (Oracle.DataAccess): the real assembly cannot be had here, so this
// one hands every call to PostgreSQL (with the orafce extension) through Npgsql.
//
// Namespace Oracle.DataAccess.Types: the project's files only name it in "using" lines, so it holds
// just ODP.NET's INullable (the interface its Oracle types implement), so that the namespace exists.
namespace Oracle.DataAccess.Types
{
    public interface INullable
    {
        bool IsNull { get; }
    }
}
