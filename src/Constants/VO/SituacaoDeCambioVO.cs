/*
 * Holds one text constant, which FactoryTests expects on new exchange documents.
 */
namespace Constants.VO
{
    public class SituacaoDeCambioVO
    {
        public const string EmAberto = "Em Aberto";
    }
}
