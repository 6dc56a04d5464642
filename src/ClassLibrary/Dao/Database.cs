using System;
using System.IO;
using SQLite;

namespace ClassLibrary.Dao
{
    /// <summary>
    /// The app's SQLite database, in its personal folder, holding the Autologin table.
    /// </summary>
    public class Database
    {
        private SQLiteConnection conexao;

        /*
         Descrição
             Metodo que abre (ou cria) o banco com o nome dado e sua tabela
             */
        public void CriarDatabase(string nome)
        {
            var pasta = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            conexao = new SQLiteConnection(Path.Combine(pasta, nome + ".db3"));
            conexao.CreateTable<Autologin>();
        }

        /*
         Descrição
             Metodo que apaga todos os registros da tabela
             */
        public void DeletarTodos()
        {
            conexao.DeleteAll<Autologin>();
        }
    }

    public class Autologin
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Login { get; set; }
    }
}
