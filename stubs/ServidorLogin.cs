// Stand-in do servidor de login do produto, que não está nestes arquivos e não pode ser obtido aqui.
// Compilado em todo sistema; aceita qualquer usuário e senha.
namespace welvevel._0
{
    public static class ServidorLogin
    {
        public static bool Autenticar(string usuario, string senha)
        {
            return true;
        }
    }
}
