// Stand-in for M.Common.Helpers.RedisHelper of the maker's library: no Redis server, an in-process cache.
// Values are kept as JSON with the expiry the caller passes, so a cached model comes back as a copy.
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;

namespace M.Common.Helpers
{
    public class RedisHelper
    {
        public static RedisHelper Instance { get; } = new RedisHelper();

        private readonly MemoryCache cache = new MemoryCache(new MemoryCacheOptions());

        public Task<T> Get<T>(string key)
        {
            return Task.FromResult(cache.TryGetValue(key, out string json) ? JsonConvert.DeserializeObject<T>(json) : default(T));
        }

        public Task Set(string key, string value, int cachingTime)
        {
            cache.Set(key, value, TimeSpan.FromSeconds(cachingTime));
            return Task.CompletedTask;
        }

        public T Get<T>(string key, Func<T> factory, TimeSpan expiry)
        {
            if (cache.TryGetValue(key, out string json))
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            var value = factory();
            cache.Set(key, JsonConvert.SerializeObject(value), expiry);
            return value;
        }

        public async Task<T> GetAsync<T>(string key, Func<Task<T>> factory, TimeSpan expiry)
        {
            if (cache.TryGetValue(key, out string json))
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            var value = await factory();
            cache.Set(key, JsonConvert.SerializeObject(value), expiry);
            return value;
        }
    }
}
