#!/usr/bin/env python3
"""Stand-in for the Twitter JSON API that TwitterClient calls (the real service cannot be had
here). Listens on 127.0.0.1 (port from the first argument, 8095 by default) and keeps users,
follows and tweets in memory. Every request names its user by HTTP basic auth:
  GET  statuses/followers.json?screen_name=N   users following N
  GET  statuses/friends.json?screen_name=N     users N follows
  GET  statuses/mentions.json[?since_id=I]     tweets naming @user, newest first
  GET  users/show.json?screen_name=N           N with its real followers_count
  POST statuses/update.json   status=TEXT      a tweet of the user
  POST friendships/create.json screen_name=N   the user follows N
"""
import base64, itertools, json, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

ids = itertools.count(1000)
users = {}          # screen name -> id
follows = set()     # (follower, followed)
tweets = []         # dicts, oldest first


def user(name):
    if name not in users:
        users[name] = next(ids)
    return {"id": users[name], "screen_name": name}


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body):
        data = json.dumps(body).encode()
        self.send_response(code)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def caller(self):
        auth = self.headers.get("Authorization", "")
        if not auth.startswith("Basic "):
            return None
        return base64.b64decode(auth[6:]).decode().split(":", 1)[0]

    def handle_call(self, params):
        me = self.caller()
        if me is None:
            return self.answer(401, {"error": "authentication needed"})
        user(me)
        path = urlparse(self.path).path.strip("/")
        name = params.get("screen_name", [me])[0]
        if path == "statuses/followers.json":
            return self.answer(200, [user(a) for a, b in sorted(follows) if b == name])
        if path == "statuses/friends.json":
            return self.answer(200, [user(b) for a, b in sorted(follows) if a == name])
        if path == "users/show.json":
            return self.answer(200, dict(user(name), followers_count=sum(1 for a, b in follows if b == name)))
        if path == "statuses/mentions.json":
            since = int(params.get("since_id", ["0"])[0])
            found = [t for t in tweets if ("@" + me).lower() in t["text"].lower() and t["id"] > since]
            return self.answer(200, list(reversed(found)))
        if path == "statuses/update.json" and self.command == "POST":
            tweet_id = next(ids)
            tweet = {"id": tweet_id, "id_str": str(tweet_id), "text": params["status"][0], "user": user(me)}
            tweets.append(tweet)
            return self.answer(200, tweet)
        if path == "friendships/create.json" and self.command == "POST":
            follows.add((me, name))
            return self.answer(200, user(name))
        self.answer(404, {"error": "no such call"})

    def do_GET(self):
        self.handle_call(parse_qs(urlparse(self.path).query))

    def do_POST(self):
        length = int(self.headers.get("Content-Length", 0))
        self.handle_call(parse_qs(self.rfile.read(length).decode()))


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8095), Handler).serve_forever()
