#!/usr/bin/env python3
"""Stand-in for the S3 service the auto-updater reads (not the real service): serves real files.

Path-style on 127.0.0.1: each folder below ROOT is a bucket, the files below it are its objects.
  GET  /<bucket>?prefix=P&marker=M&max-keys=N  ListObjects (v1): keys after M that start with P,
                                               sorted, at most N (and --max-keys) a page; as S3
                                               without a delimiter, no NextMarker (the last key is it).
  HEAD /<bucket>/<key>                         size, date, ETag and x-amz-meta-license-date
                                               (the file's modification date, yyyy-MM-dd).
  GET  /<bucket>/<key>                         the file, with Content-Length.
Request signatures are not checked. Prints "listening on PORT" when ready.
Usage: s3_stub.py ROOT [--port N] [--max-keys N]
"""
import argparse
import hashlib
import os
import shutil
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, unquote, urlsplit
from xml.sax.saxutils import escape


def iso(t):
    return time.strftime('%Y-%m-%dT%H:%M:%S.000Z', time.gmtime(t))


def etag(path):
    md5 = hashlib.md5()
    with open(path, 'rb') as f:
        for chunk in iter(lambda: f.read(1 << 20), b''):
            md5.update(chunk)
    return '"' + md5.hexdigest() + '"'


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def log_message(self, fmt, *args):
        sys.stderr.write('s3 stub: ' + (fmt % args) + '\n')

    def send(self, status, body=b'', headers=None, content_type='application/xml', head=False):
        self.send_response(status)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(body)))
        for name, value in (headers or {}).items():
            self.send_header(name, value)
        self.end_headers()
        if not head:
            self.wfile.write(body)

    def error(self, status, code, head=False):
        body = ('<?xml version="1.0" encoding="UTF-8"?>\n<Error><Code>%s</Code><Message>%s</Message></Error>'
                % (code, escape(self.path))).encode()
        self.send(status, body, head=head)

    def resolve(self):
        url = urlsplit(self.path)
        parts = unquote(url.path).lstrip('/').split('/', 1)
        bucket, key = parts[0], (parts[1] if len(parts) > 1 else '')
        folder = os.path.realpath(os.path.join(self.server.root, bucket))
        if not bucket or os.path.dirname(folder) != self.server.root or not os.path.isdir(folder):
            return None, None, None, parse_qs(url.query)
        return bucket, folder, key, parse_qs(url.query)

    def do_GET(self):
        self.serve(head=False)

    def do_HEAD(self):
        self.serve(head=True)

    def serve(self, head):
        bucket, folder, key, query = self.resolve()
        if bucket is None:
            return self.error(404, 'NoSuchBucket', head)
        if key == '':
            return self.list_objects(bucket, folder, query)
        path = os.path.realpath(os.path.join(folder, key))
        if not path.startswith(folder + os.sep) or not os.path.isfile(path):
            return self.error(404, 'NoSuchKey', head)
        st = os.stat(path)
        headers = {
            'Last-Modified': time.strftime('%a, %d %b %Y %H:%M:%S GMT', time.gmtime(st.st_mtime)),
            'ETag': etag(path),
            'x-amz-meta-license-date': time.strftime('%Y-%m-%d', time.localtime(st.st_mtime)),
        }
        self.send_response(200)
        self.send_header('Content-Type', 'application/octet-stream')
        self.send_header('Content-Length', str(st.st_size))
        for name, value in headers.items():
            self.send_header(name, value)
        self.end_headers()
        if not head:
            with open(path, 'rb') as f:
                shutil.copyfileobj(f, self.wfile)

    def list_objects(self, bucket, folder, query):
        prefix = query.get('prefix', [''])[0]
        marker = query.get('marker', [''])[0]
        max_keys = min(int(query.get('max-keys', ['1000'])[0]), self.server.max_keys)
        url_encoded = query.get('encoding-type', [''])[0] == 'url'

        keys = []
        for dirpath, _, files in os.walk(folder):
            for name in files:
                key = os.path.relpath(os.path.join(dirpath, name), folder).replace(os.sep, '/')
                if key.startswith(prefix) and key > marker:
                    keys.append(key)
        keys.sort()
        page, truncated = keys[:max_keys], len(keys) > max_keys

        def enc(text):
            return escape(quote(text, safe='/') if url_encoded else text)

        xml = ['<?xml version="1.0" encoding="UTF-8"?>',
               '<ListBucketResult xmlns="http://s3.amazonaws.com/doc/2006-03-01/">',
               '<Name>%s</Name><Prefix>%s</Prefix><Marker>%s</Marker><MaxKeys>%d</MaxKeys>'
               % (escape(bucket), enc(prefix), enc(marker), max_keys),
               '<IsTruncated>%s</IsTruncated>' % ('true' if truncated else 'false')]
        if url_encoded:
            xml.append('<EncodingType>url</EncodingType>')
        for key in page:
            path = os.path.join(folder, key)
            st = os.stat(path)
            xml.append('<Contents><Key>%s</Key><LastModified>%s</LastModified><ETag>%s</ETag>'
                       '<Size>%d</Size><StorageClass>STANDARD</StorageClass></Contents>'
                       % (enc(key), iso(st.st_mtime), escape(etag(path)), st.st_size))
        xml.append('</ListBucketResult>')
        self.send(200, '\n'.join(xml).encode())


def main():
    parser = argparse.ArgumentParser(description='S3 stand-in serving files from a folder.')
    parser.add_argument('root', help='folder whose subfolders are the buckets')
    parser.add_argument('--port', type=int, default=0, help='port on 127.0.0.1 (0: any free port)')
    parser.add_argument('--max-keys', type=int, default=1000, help='most keys in one list page')
    args = parser.parse_args()

    server = ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
    server.daemon_threads = True
    server.root = os.path.realpath(args.root)
    server.max_keys = args.max_keys
    print('listening on %d' % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    main()
