using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace FenteDex.Library.Helpers;

public static class RestHelper
{
    public enum Verbs
    {
        GET,
        POST
    }

    /// <summary>
    /// faz a requisição em uri + service; no POST o value vai como json no corpo; a resposta json é lida em T.
    /// uma requisição com falha lança exceção
    /// </summary>
    public static T DoRequest<T>(Verbs verb, string uri, string service, object value, string token, KeyValuePair<string, string>[] headers)
    {
        using var client = new HttpClient();
        using var request = new HttpRequestMessage(new HttpMethod(verb.ToString()), uri + service);

        if (!string.IsNullOrEmpty(token))
            request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + token);

        foreach (var header in headers ?? [])
            request.Headers.TryAddWithoutValidation(header.Key, header.Value);

        if (verb == Verbs.POST)
            request.Content = new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");

        // Send is synchronous and blocks the calling thread until the response arrives.
        using var response = client.Send(request);
        // A non-2xx status throws HttpRequestException before the body is read.
        response.EnsureSuccessStatusCode();

        using var reader = new StreamReader(response.Content.ReadAsStream());
        return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
    }
}
