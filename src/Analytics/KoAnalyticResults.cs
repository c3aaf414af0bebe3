/*
 * Gathers one result per analytic destination for a single request and judges the request as a
 * whole; it counts as successful only when at least one result was added and every result is
 * Successful or NotSupported.
 */
using System.Collections.Generic;

namespace Bellanor.Core.Analytics
{
    public class KoAnalyticResults
    {
        public struct Response
        {
            public string destinationID;
            public AnalyticResult result;
        }

        private List<Response> m_responses = new List<Response>();

        public IList<Response> responses
        {
            // Returns a read-only wrapper, so callers can't add entries except through AddResult.
            get { return m_responses.AsReadOnly(); }
        }

        public bool isSuccessful
        {
            get
            {
                bool successful = (responses.Count > 0);
                for (int i = 0; successful && i < m_responses.Count; ++i)
                {
                    Response response = m_responses[i];
                    if (response.result != AnalyticResult.Successful && response.result != AnalyticResult.NotSupported)
                    {
                        successful = false;
                    }
                }

                return successful;
            }
        }

        public void AddResult(string destinationID, AnalyticResult result)
        {
            m_responses.Add(new Response() { destinationID = destinationID, result = result, });
        }
    }
}
