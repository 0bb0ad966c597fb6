/*
 * Talks to a remote JSON-over-HTTP service. Each public async method joins a configured base URL
 * with a fixed API path through composeUrl, sends one request on a fresh HttpClient and folds the
 * outcome into a new SpsResult; most calls also send the token Guid as a Bearer credential. A
 * result is Valid only for a 2xx response, and then Payload holds the body; otherwise ResultCode
 * holds the status name or an exception message. PrepareHashPayload reads a payload as a JSON
 * array of id/hash objects. The list overload of BulkSignatureFinish writes id/signature objects
 * as a JSON array and hands that text to the string overload.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text.Json;

namespace sps_signer
{
    public static class SpsCaller
    {
        static private string content_type = "application/json";

        /// <summary>
        /// The certificate string is inserted as-is as the single element of a Certificates array,
        /// so "abc" yields {"Certificates": ["abc"]}. composeUrl runs before the try block, so a
        /// null conf_url throws NullReferenceException into the returned task instead of producing
        /// an SpsResult.
        /// </summary>
        public static async Task<SpsResult> PostCertificates(string conf_url, System.Guid token, string certificate)
        {
            var httpClient = new HttpClient();
            var result = new SpsResult();
            var url = composeUrl(conf_url, @"/api/v1/ap-edo/certificates");
            string request = string.Format("{{\"Certificates\": [\"{0}\"]}}", certificate);
           


            var mediaType = new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(content_type);
            httpClient.DefaultRequestHeaders.Accept.Add(mediaType);
            // Guid.ToString() gives the hyphenated 36-character form, and that text is sent as the
            // Bearer credential.
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token.ToString());

            try
            {
                var requestMessage = new HttpRequestMessage(HttpMethod.Post, url);
                requestMessage.Content = new StringContent(request, Encoding.UTF8, content_type);

                var response = await httpClient.SendAsync(requestMessage);
                // HttpStatusCode.ToString() yields the enum name, such as "OK" or "Unauthorized",
                // or the bare number for codes the enum does not define. For a non-2xx reply,
                // Valid stays false and Payload stays empty, so this code is the only clue to the
                // failure.
                result.ResultCode = response.StatusCode.ToString();

                if (response.IsSuccessStatusCode)
                {
                    result.Payload = await response.Content.ReadAsStringAsync();
                    result.Valid = true;
                }
            }
            catch (Exception e)
            {
                // Network failures, timeouts and malformed URLs all land here. The exception
                // message replaces the status text, so callers read one string either way.
                result.ResultCode = e.Message;
                result.Valid = false;
            }
            return result;
        }

        public static async Task<SpsResult> BulkSignaturePrepare(string conf_url, System.Guid token, string thumbprint)
        {
            var httpClient = new HttpClient();
            var result = new SpsResult();
            var url = composeUrl(conf_url, @"/api/v1/ap-edo/sign/prepare");
            string request = string.Format("{{\"Thumbprint\": \"{0}\"}}", thumbprint);


            var mediaType = new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(content_type);
            httpClient.DefaultRequestHeaders.Accept.Add(mediaType);
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token.ToString());

            try
            {
                var requestMessage = new HttpRequestMessage(HttpMethod.Post, url);
                requestMessage.Content = new StringContent(request, Encoding.UTF8, content_type);

                var response = await httpClient.SendAsync(requestMessage);
                
                // A 409 Conflict is reported with a fixed Russian message saying the balance must
                // be topped up, rather than "Conflict". Valid still stays false, because 409 is
                // not a success code.
                if( response.StatusCode == System.Net.HttpStatusCode.Conflict)
                {
                    result.ResultCode = "Требуется пополнить баланс";
                }
                else
                {
                    result.ResultCode = response.StatusCode.ToString();
                }

                if (response.IsSuccessStatusCode)
                {
                    result.Payload = await response.Content.ReadAsStringAsync();
                    result.Valid = true;
                }
            }
            catch (Exception e)
            {
                result.ResultCode = e.Message;
                result.Valid = false;
            }
            return result;
        }

        public static async Task<SpsResult> BulkSignatureFinish(string conf_url, System.Guid token, string payload)
        {
            var httpClient = new HttpClient();
            var result = new SpsResult();
            var url = composeUrl(conf_url, @"/api/v1/ap-edo/sign/finish");
            
            var mediaType = new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(content_type);
            httpClient.DefaultRequestHeaders.Accept.Add(mediaType);
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token.ToString());

            

            try
            {
                var requestMessage = new HttpRequestMessage(HttpMethod.Post, url);
                // The payload is sent verbatim as the JSON body, so the caller must already have
                // built valid JSON; the list overload below does that.
                requestMessage.Content = new StringContent(payload, Encoding.UTF8, content_type);

                var response = await httpClient.SendAsync(requestMessage);
                result.ResultCode = response.StatusCode.ToString();

                if (response.IsSuccessStatusCode)
                {
                    result.Payload = await response.Content.ReadAsStringAsync();
                    result.Valid = true;
                }
            }
            catch (Exception e)
            {
                result.ResultCode = e.Message;
                result.Valid = false;
            }
            return result;
        }

        /// <summary>
        /// Removes at most one trailing slash from head before appending tail, which is expected to
        /// start with "/". For example, "x/" plus "/api/v1/ap-edo/user" gives
        /// "x/api/v1/ap-edo/user", while "x//" keeps one slash and so yields a double slash.
        /// </summary>
        static string composeUrl(string head, string tail)
        {
            string url = head;
            url = url.EndsWith("/") ? url.Substring(0, url.Length - 1) : url;

            url += tail;

            return url;
        }


        /// <summary>
        /// src.Payload is read outside the try block, so a null src throws, while a null payload or
        /// any parse error is swallowed. Property names are matched case-insensitively, and an
        /// element is kept only when both id and hash are non-empty. For example,
        /// [{"Id":"1","Hash":"h1"},{"Id":"2"}] gives one entry. A non-string value makes GetString
        /// throw, which ends the loop and returns the entries collected so far.
        /// </summary>
        public static List<HashPayload> PrepareHashPayload(SpsResult src)
        {

            List<HashPayload> hp = new List<HashPayload>();

            string payload = src.Payload;
            
            try
            {
                // The using covers the whole foreach, so the elements stay valid while they are
                // read. A root that is not an array throws at EnumerateArray, which gives an empty
                // list.
                using (var prepareObj = JsonDocument.Parse(payload))

                // get the enumerator
                foreach (var element in prepareObj.RootElement.EnumerateArray())
                {
                    string id = null;
                    string hash = null;

                    var obj = element.EnumerateObject();

                    foreach (var prop in obj)
                    {
                        switch (prop.Name.ToLower())
                        {
                            case "id":
                                id = prop.Value.GetString();
                                break;
                            case "hash":
                                hash = prop.Value.GetString();
                                break;
                        }
                    }
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(hash))
                    {
                        hp.Add(new HashPayload(id, hash));
                    }
                }
            }
            catch
            {

            }

            return hp;
        }

        /// <summary>
        /// Builds the array by hand. Two items give [{"Id": "a","Signature": "s1"},{"Id":
        /// "b","Signature": "s2"}], and an empty list gives []. Id and Signature are inserted
        /// unescaped, so they must not contain quotes or backslashes.
        /// </summary>
        public static async Task<SpsResult> BulkSignatureFinish(string conf_url, System.Guid token, List<SignaturePayload> payload)
        {
            string request = "[";
            bool started = false;
            foreach (var item in payload)
            {
                if(started)
                {
                    request += ",";
                }
                request += string.Format(@"{{""Id"": ""{0}"",""Signature"": ""{1}""}}", item.Id, item.Signature);
                started = true;
            }
            request += "]";

            return await BulkSignatureFinish(conf_url, token, request);
        }

        /// <summary>
        /// Takes no token, so this call sends no Authorization or Accept header.
        /// </summary>
        public static async Task<SpsResult> RequestTokenLink(string service_url)
        {
            var httpClient = new HttpClient();
            var result = new SpsResult();
            var url = composeUrl(service_url, @"/api/v1/ap-edo/app-url");


            try
            {
                var requestMessage = new HttpRequestMessage(HttpMethod.Get, url);

                var response = await httpClient.SendAsync(requestMessage);
                result.ResultCode = response.StatusCode.ToString();

                if (response.IsSuccessStatusCode)
                {
                    result.Payload = await response.Content.ReadAsStringAsync();
                    result.Valid = true;
                }
            }
            catch (Exception e)
            {
                result.ResultCode = e.Message;
                result.Valid = false;
            }
            return result;
        }

        public static async Task<SpsResult> RequestTokenInfo(string service_url, System.Guid token)
        {
            var httpClient = new HttpClient();
            var result = new SpsResult();
            var url = composeUrl(service_url, @"/api/v1/ap-edo/user");
            var mediaType = new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(content_type);
            httpClient.DefaultRequestHeaders.Accept.Add(mediaType);
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token.ToString());

            try
            {
                var requestMessage = new HttpRequestMessage(HttpMethod.Get, url);

                var response = await httpClient.SendAsync(requestMessage);
                result.ResultCode = response.StatusCode.ToString();

                if (response.IsSuccessStatusCode)
                {
                    result.Payload = await response.Content.ReadAsStringAsync();
                    result.Valid = true;
                }
            }
            catch (Exception e)
            {
                result.ResultCode = e.Message;
                result.Valid = false;
            }
            return result;
        }
    }
}
