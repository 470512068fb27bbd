/*
 * Exercises Dboper's static helpers against a real database: queries into DataSets and DataTables,
 * scalar reads, non-queries, an image sent as a byte parameter, and PostgreSQL functions called as
 * stored procedures. Each failure case expects exactly System.Exception, because Assert.Throws
 * does not accept derived types.
 */
using System;
using System.Data;
using IxriDor;
using Xunit;

namespace IxriDor.Tests
{
    public class DboperTests
    {
        public DboperTests()
        {
            // xUnit builds a new instance for each test, so every test starts with an empty
            // dbtest.
            Dboper.NonQueryOperation("create table if not exists dbtest (id int, name varchar, data bytea); delete from dbtest");
        }

        [Fact]
        public void QueriesFillTablesAndStatementsChangeRows()
        {
            Dboper.NonQueryOperation("insert into dbtest(id, name) values (1, 'a'), (2, 'b')");
            // Two statements in one call give two tables in the DataSet, in statement order.
            DataSet ds = Dboper.execQuery("select id, name from dbtest order by id; select count(*) from dbtest");
            Assert.Equal(2, ds.Tables.Count);
            Assert.Equal("b", ds.Tables[0].Rows[1]["name"]);
            // count(*) is a bigint, so the cell holds a long, and 2L must match that type.
            Assert.Equal(2L, ds.Tables[1].Rows[0][0]);
            DataTable dt = new DataTable();
            Dboper.GetDataTable("select id from dbtest", ref dt);
            Dboper.GetDataTable("select id from dbtest", ref dt);
            // GetDataTable adds to the rows already in the table instead of replacing them, so two
            // fills of 2 rows give 4.
            Assert.Equal(4, dt.Rows.Count);
            Assert.Equal(2L, Dboper.ExecuteScalar("select count(*) from dbtest"));
            // A query with no rows gives null, not DBNull.
            Assert.Null(Dboper.ExecuteScalar("select id from dbtest where id < 0"));
            Assert.Throws<Exception>(() => Dboper.ExecuteScalar("select nothing from nowhere"));
        }

        [Fact]
        public void ImageIsStoredThroughImgData()
        {
            // Random with seed 1 makes the same 10000 bytes on every run, which is large enough to
            // span several 4096-byte packets.
            byte[] image = new byte[10000];
            new Random(1).NextBytes(image);
            // The bytes must be bound to the parameter named @img_data, which is the name the
            // statement uses.
            Dboper.NonQueryOperationImage("insert into dbtest(id, data) values (3, @img_data)", image);
            Assert.Equal(image, (byte[])Dboper.ExecuteScalar("select data from dbtest where id = 3"));
            Assert.Throws<Exception>(() => Dboper.NonQueryOperationImage("insert into no_such_table(data) values (@img_data)", image));
        }

        [Fact]
        public void FailingQuerySurfacesTheDatabaseMessage()
        {
            Exception ex = Assert.Throws<Exception>(() => Dboper.execQuery("select * from no_such_table"));
            Assert.Contains("no_such_table", ex.Message);
        }

        [Fact]
        public void ProceduresRunWithParametersAndResults()
        {
            // These define three functions: one returning void that inserts a row, one with an
            // inout argument that returns p_value * 2 + p_add, and one returning a table of the
            // rows with id >= p_min.
            Dboper.NonQueryOperation("create or replace function dbtest_add(p_id int, p_name varchar) returns void as $$ insert into dbtest(id, name) values (p_id, p_name) $$ language sql;"
                + "create or replace function dbtest_twice(inout p_value int, p_add int) as $$ select p_value * 2 + p_add $$ language sql;"
                + "create or replace function dbtest_list(p_min int) returns table(id int, name varchar) as $$ select id, name from dbtest where id >= p_min order by id $$ language sql");
            // The parameter names are the function's argument names with @ in front.
            Dboper.PreExecutePorcedure("dbtest_add", new SP_Parameter[] { new SP_Parameter(5, "@p_id", SqlDbType.Int), new SP_Parameter("five", "@p_name", SqlDbType.VarChar, 30) });
            Dboper.PreExecutePorcedure("dbtest_add", new SP_Parameter[] { new SP_Parameter(6, "@p_id", SqlDbType.Int), new SP_Parameter("six", "@p_name", SqlDbType.VarChar, 30) });
            // Traced through: 20 * 2 + 1 gives 41, which comes back as the string "41".
            string doubled = Dboper.PreExecutePorcedureWithReturnValue("dbtest_twice", new SP_Parameter[] { new SP_Parameter(20, "@p_value", SqlDbType.Int), new SP_Parameter(1, "@p_add", SqlDbType.Int) }, 0);
            Assert.Equal("41", doubled);
            DataTable dt = new DataTable();
            // After the two inserts, dbtest holds ids 5 and 6, so p_min 6 leaves only the row
            // named six.
            Dboper.PreExecutePorcedure("dbtest_list", new SP_Parameter[] { new SP_Parameter(6, "@p_min", SqlDbType.Int) }, ref dt);
            Assert.Single(dt.Rows);
            Assert.Equal("six", dt.Rows[0]["name"]);
            DataSet ds = new DataSet();
            Dboper.PreExecutePorcedure("dbtest_list", new SP_Parameter[] { new SP_Parameter(0, "@p_min", SqlDbType.Int) }, ref ds);
            Assert.Equal(2, ds.Tables[0].Rows.Count);
        }
    }
}
