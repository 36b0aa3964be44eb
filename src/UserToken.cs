namespace GarvoVel
{
    internal class UserToken
    {
       public string AccessToken { get; set; }
        public string AccessTokenSecret { get; set; }
    }
}
