namespace IdentidadesWeb.Entidades
{
    /// <summary>
    /// Access token of the web identity service; the id is passed on when documents are sent.
    /// </summary>
    public class AccessToken
    {
        public int AccessTokenID_ids { get; set; }
    }
}
