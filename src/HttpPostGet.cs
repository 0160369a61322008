using System.Net.Http;
using System;
using System.Security;
using System.Threading.Tasks;
using UnityEngine;

public class HttpPostGet
{
    /// <summary>
    /// One shared client serves every post from this class.
    /// </summary>
    private static readonly HttpClient client = new HttpClient();

    public static void Post(string url, string message)
    {
        try
        {
            Task task = Task.Run(async () =>
            {
                await SendPostToServer(url, message);
            });

            // 작업 완료 대기 (응답을 기다리지 않으므로 짧은 타임아웃 설정)
            task.Wait(1000); // 1초 타임아웃 설정
        }
        catch
        {

        }
    }

    /// <summary>
    /// The response body is read and then discarded. Any failure is swallowed, so nothing reaches
    /// the caller.
    /// </summary>
    static async Task SendPostToServer(string url, string message)
    {
        try
        {
            // HTTP POST 요청 준비
            HttpContent content = new StringContent(message);

            // HTTP POST 요청 보내기
            HttpResponseMessage response = await client.PostAsync(url, content);

            // 응답 내용 읽기
            await response.Content.ReadAsStringAsync();
        }
        catch
        {

        }
    }
}
