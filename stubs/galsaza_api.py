# Stand-in for the Galsaza discount API (an outside server that can't be had here), Python 3 standard library only.
# Usage: python3 stubs/galsaza_api.py PORT DISCOUNTS.json  -- serves on 127.0.0.1 the discounts of the file, kept in memory.
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlparse

discounts = {d["Code"]: d for d in json.load(open(sys.argv[2]))}


def associate(code, station):
    d = discounts.get(code)
    if d is None:
        return 1, None
    if d["Redeemed"]:
        return 2, d
    if d["IdStation"] not in (None, station):
        return 3, d
    d["IdStation"] = station
    return 0, d


def redeem(body):
    d = discounts.get(body["Code"])
    if d is None:
        return 1, None
    if d["Redeemed"]:
        return 2, d
    if d["IdStation"] != body["IdStation"]:
        return 3, d
    d["Redeemed"] = True
    return 0, d


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, discount):
        body = json.dumps({"ResponseCode": code, "ResponseObject": {"Discount": discount}}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        parts = urlparse(self.path).path.strip("/").split("/")
        if len(parts) != 2 or parts[0] != "discounts":
            return self.send_error(404)
        d = discounts.get(unquote(parts[1]))
        self.answer(0 if d else 1, d)

    def do_POST(self):
        parts = urlparse(self.path).path.strip("/").split("/")
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        if parts == ["discounts", "redeem"]:
            self.answer(*redeem(json.loads(body)))
        elif len(parts) == 4 and parts[0] == "discounts" and parts[2] == "station":
            self.answer(*associate(unquote(parts[1]), int(parts[3])))
        else:
            self.send_error(404)


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
