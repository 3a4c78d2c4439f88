#!/usr/bin/env python3
"""Stand-in for the licensing server the licence code calls (not the real server): it always refuses.

GET /?edd_action=check_license&license=KEY&mac=MAC on 127.0.0.1 answers
{"success": false, "license": "invalid"}; a missing key or another action gets an "error" too.
No licence is ever valid here. Prints "listening on PORT" when ready.
Usage: license_stub.py [--port N]
"""
import argparse
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def log_message(self, fmt, *args):
        sys.stderr.write('licence stub: ' + (fmt % args) + '\n')

    def do_GET(self):
        query = parse_qs(urlsplit(self.path).query)
        action = query.get('edd_action', [''])[0]
        answer = {'success': False, 'license': 'invalid'}
        if action != 'check_license':
            answer['error'] = 'invalid_action'
        elif not query.get('license', [''])[0]:
            answer['error'] = 'missing'
        body = json.dumps(answer).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    parser = argparse.ArgumentParser(description='Licensing server stand-in that always refuses.')
    parser.add_argument('--port', type=int, default=0, help='port on 127.0.0.1 (0: any free port)')
    args = parser.parse_args()
    server = ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
    server.daemon_threads = True
    print('listening on %d' % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    main()
