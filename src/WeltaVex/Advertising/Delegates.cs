using WeltaVex.Advertising.Models;
using WeltaVex.Advertising.Provider;

namespace WeltaVex.Advertising
{
    public delegate void AELogHandler(string message);

    public delegate void ClickedHandler();

    public delegate void LoadedHandler(BaseAd ad);

    public delegate void ErrorHandler(BaseAd sender, AdExceptionArgs args);

    public delegate void CustomRequestHandler(AdProvider provider, AdCategory category, string placement);
}
